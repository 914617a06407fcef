// Part of the engine stand-in's player loop, with no Unity API of its own: the answers of the
// store's and the ads' stand-ins come back through it on the main thread in a later frame, as
// they would on a device, never inside the call that asked for them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class LaterFrame
    {
        private static readonly List<KeyValuePair<int, Action>> s_Pending = new List<KeyValuePair<int, Action>>();

        static LaterFrame()
        {
            SceneRuntime.FrameHooks.Add(Step);
            SceneRuntime.ResetHooks.Add(s_Pending.Clear);
        }

        /// <summary>
        /// Runs the work in the next frame of the player loop, after Update: work handed over before
        /// the first frame or during frame N runs in frame N + 1, in the order it was handed over.
        /// </summary>
        internal static void Post(Action work)
        {
            s_Pending.Add(new KeyValuePair<int, Action>(Time.frameCount, work));
        }

        private static void Step()
        {
            foreach (KeyValuePair<int, Action> pending in s_Pending.ToArray())
            {
                if (pending.Key >= Time.frameCount)
                {
                    continue;
                }
                s_Pending.Remove(pending);
                try
                {
                    pending.Value();
                }
                catch (Exception e)
                {
                    // As in Unity, an exception in a callback is logged and the frame goes on.
                    Debug.LogException(e);
                }
            }
        }
    }
}
