/// <summary>The layers of the window managers.</summary>
public static class WindowDepth
{
    /// <summary>The default layer: the home view, the game's screens and their pop-ups.</summary>
    public const int HiddenTips = 10;
}
