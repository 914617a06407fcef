namespace CNBEventLgger
{
    /// <summary>The kind of item a tracked use or gain is about.</summary>
    public enum CNBPropItemType
    {
        revive,
        background
    }
}
