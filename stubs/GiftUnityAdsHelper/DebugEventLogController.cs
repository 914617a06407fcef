// Stand-in for the ad SDK's debug log view (GiftUnityAdsHelper.DebugEventLogController). The
// stand-in ads log nothing to show, so opening the view prints a line.
using UnityEngine;

namespace GiftUnityAdsHelper
{
    public static class DebugEventLogController
    {
        public static void ShowDebugView()
        {
            Debug.Log("GiftUnityAdsHelper: debug view opened");
        }
    }
}
