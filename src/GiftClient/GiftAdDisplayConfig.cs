namespace GiftClient
{
    /// <summary>The remote ads_display_config section. No field of it is read in the game.</summary>
    public class GiftAdDisplayConfig
    {
    }
}
