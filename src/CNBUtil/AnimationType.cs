namespace CNBUtil
{
    /// <summary>What a reward animation flies: coins or gems.</summary>
    public enum AnimationType
    {
        coin,
        diamond
    }
}
