namespace CNBGame
{
    /// <summary>Which edge of the play area a border is.</summary>
    public enum CNBBorderType
    {
        Left,
        Top,
        Right,
        Bottom
    }
}
