// Stand-in for the ad SDK's debug log switch (GiftUnityAdsHelper.DebugEventLogManager): the ad
// events' debug log, off until the game's hidden gesture turns it on. A fresh scene (a new
// StandIn.Player) turns it off again.
using UnityEngine;

namespace GiftUnityAdsHelper
{
    public static class DebugEventLogManager
    {
        private static bool s_Enabled;

        static DebugEventLogManager()
        {
            SceneRuntime.ResetHooks.Add(() => s_Enabled = false);
        }

        public static bool isDebugLogEnabled()
        {
            return s_Enabled;
        }

        public static void EnableDebugLog()
        {
            s_Enabled = true;
            Debug.Log("GiftUnityAdsHelper: ad debug log enabled");
        }
    }
}
