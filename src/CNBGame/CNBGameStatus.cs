namespace CNBGame
{
    /// <summary>The state of a round. Idle, the state before a round, comes first: it is where the game starts.</summary>
    public enum CNBGameStatus
    {
        Idle,
        Gaming,
        Guide,
        Wait,
        GameOver,
        Upgrade
    }
}
