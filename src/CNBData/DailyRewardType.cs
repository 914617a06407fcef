namespace CNBData
{
    /// <summary>What a day of the daily gift gives; the names are those of the gift table's Type column.</summary>
    public enum DailyRewardType
    {
        Coin,
        Diamond,
        Box
    }
}
