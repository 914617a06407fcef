/// <summary>How this build of the game is set up.</summary>
public static class GameSetup
{
    /// <summary>A debug setup starts the player with many coins; this build is not one.</summary>
    public static bool InDebugMode = false;
}
