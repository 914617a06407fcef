namespace CNBData
{
    /// <summary>A day of the daily gift: already got, today's, or still to come.</summary>
    public enum DailyRewardStatus
    {
        HasGot,
        CurReward,
        willGet
    }
}
