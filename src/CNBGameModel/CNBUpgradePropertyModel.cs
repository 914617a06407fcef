namespace CNBGameModel
{
    /// <summary>One level of a cannon upgrade table: its cost in coins and the value it gives.</summary>
    public class CNBUpgradePropertyModel
    {
        public int Level;
        public int Cost;
        public float Property;
    }
}
