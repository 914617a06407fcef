namespace GiftGameSetup
{
    /// <summary>
    /// The base of the build setups (GameSetupDefaultConfig and the per-platform ones), which add
    /// nothing to it. Nothing in the game reads a setup.
    /// </summary>
    public class GameSetupRawConfig
    {
    }
}
