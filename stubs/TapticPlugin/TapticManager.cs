// Stand-in for TapticPlugin, the iOS haptics plugin: a device with nothing to vibrate prints a
// line for each impact. "Midium" is the plugin's own spelling.
using UnityEngine;

namespace TapticPlugin
{
    public enum ImpactFeedback
    {
        Midium
    }

    public static class TapticManager
    {
        public static void Impact(ImpactFeedback feedback)
        {
            Debug.Log("TapticManager.Impact " + feedback);
        }
    }
}
