namespace CNBData
{
    /// <summary>The daily tasks; the names are those of the task table's Type column, and Box is the chest of five claims.</summary>
    public enum DailyTasksType
    {
        Score,
        BlastBalls,
        UpgradeTimes,
        PlayTimes,
        SpinTimes,
        Box
    }
}
