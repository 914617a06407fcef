using System;
using GiftVideoAds;

namespace CNBRoot
{
    /// <summary>
    /// The game's ads: rewarded videos at named places, and the interstitial checks after a
    /// result and after a level-up. The checks always call back, since their callers hold the
    /// game until they do.
    /// </summary>
    public class CNBADShowManager : Singleton<CNBADShowManager>
    {
        /// <summary>The placement group that the game asks about.</summary>
        private const string VideoPlacement = "global";

        private const string ResultAdPlace = "result";
        private const string UpgradeAdPlace = "upgrade";

        public bool IsVideoReady()
        {
            return GiftVideoAdsHelper.Instance.IsVideoReady(VideoPlacement);
        }

        /// <summary>Shows a video at that place; the callback gets whether it rewarded and whether it was shown.</summary>
        public void ShowVideo(string place, Action<bool, bool> callback)
        {
            GiftVideoAdsHelper.Instance.ShowVideo(place, (reward, shown) =>
            {
                if (callback != null)
                {
                    callback(reward, shown);
                }
            });
        }

        /// <summary>Shows an interstitial after a result if one is due, then calls back.</summary>
        public void CheckResultAd(Action callback)
        {
            ShowInterstitial(ResultAdPlace, callback);
        }

        /// <summary>Shows an interstitial after a level-up if one is due, then calls back.</summary>
        public void CheckUpgradeAd(Action callback)
        {
            ShowInterstitial(UpgradeAdPlace, callback);
        }

        private void ShowInterstitial(string place, Action callback)
        {
            GiftVideoAdsHelper.Instance.ShowInterstitial(place, () =>
            {
                if (callback != null)
                {
                    callback();
                }
            });
        }
    }
}
