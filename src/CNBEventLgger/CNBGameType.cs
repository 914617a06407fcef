namespace CNBEventLgger
{
    /// <summary>The kind of game a tracked event comes from.</summary>
    public enum CNBGameType
    {
        normal
    }
}
