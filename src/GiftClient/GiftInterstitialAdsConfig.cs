namespace GiftClient
{
    /// <summary>The remote interstitial_ads_config section. No field of it is read in the game.</summary>
    public class GiftInterstitialAdsConfig
    {
    }
}
