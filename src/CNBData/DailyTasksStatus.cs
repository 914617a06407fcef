namespace CNBData
{
    /// <summary>A daily task's state; the names are saved.</summary>
    public enum DailyTasksStatus
    {
        Ongoing,
        Complete,
        Received
    }
}
