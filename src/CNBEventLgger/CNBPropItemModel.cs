namespace CNBEventLgger
{
    /// <summary>An item used or gained, for tracking.</summary>
    public class CNBPropItemModel
    {
        public CNBPropItemType item_type;
        public string item_name;

        /// <summary>The level's progress in percent, as text; left null where it does not apply.</summary>
        public string progress;
    }
}
