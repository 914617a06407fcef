// Stand-in for the ad SDK's helper (GiftVideoAds.GiftVideoAdsHelper): rewarded videos and
// interstitials. No video is ever ready and no interstitial is ever shown: asked to show one, it
// calls back at once. Only a test may make videos ready, with VideosReady; then each video shown
// plays to its end and rewards, with its answer in the next frame.
using System;
using UnityEngine;

namespace GiftVideoAds
{
    public class GiftVideoAdsHelper
    {
        /// <summary>
        /// Set by a test only: while true, a video is ready at every placement and each one shown
        /// rewards. False at first, and set back to false by a fresh scene (a new StandIn.Player),
        /// so set it after creating the player.
        /// </summary>
        public static bool VideosReady;

        private static readonly GiftVideoAdsHelper s_Instance = new GiftVideoAdsHelper();

        static GiftVideoAdsHelper()
        {
            SceneRuntime.ResetHooks.Add(() => VideosReady = false);
        }

        private GiftVideoAdsHelper()
        {
        }

        public static GiftVideoAdsHelper Instance
        {
            get { return s_Instance; }
        }

        public bool IsVideoReady(string placement)
        {
            return VideosReady;
        }

        /// <summary>
        /// Shows a rewarded video at that place. In the next frame onClosed gets whether it
        /// rewarded and whether it was shown: both true when a video was ready, both false when not.
        /// </summary>
        public void ShowVideo(string place, Action<bool, bool> onClosed)
        {
            bool shown = VideosReady;
            Debug.Log("GiftVideoAds: video at " + place + (shown ? " shown and rewarded" : " not ready"));
            LaterFrame.Post(() =>
            {
                if (onClosed != null)
                {
                    onClosed(shown, shown);
                }
            });
        }

        /// <summary>Shows an interstitial at that place if one is ready; none ever is, so onClosed runs at once.</summary>
        public void ShowInterstitial(string place, Action onClosed)
        {
            Debug.Log("GiftVideoAds: no interstitial at " + place);
            if (onClosed != null)
            {
                onClosed();
            }
        }
    }
}
