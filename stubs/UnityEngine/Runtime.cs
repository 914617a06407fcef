// Stand-in for the Unity engine's runtime globals: Time (a virtual clock advanced by the player
// loop, 60 frames a simulated second), Screen (1080 x 1920), Debug (printed to standard output),
// Application, SystemInfo and Handheld (a device with nothing to vibrate prints a line).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>The length of one frame of the player loop, in unscaled seconds.</summary>
        internal const float FrameStep = 1f / 60f;

        // Kept in double: added up over thousands of frames, a float would drift off whole seconds.
        internal static double s_Time;
        internal static double s_UnscaledTime;
        internal static float s_DeltaTime;
        internal static int s_FrameCount;
        private static float s_TimeScale = 1f;

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = Math.Max(0f, value); }
        }

        public static float deltaTime
        {
            get { return s_DeltaTime; }
        }

        public static float unscaledDeltaTime
        {
            get { return FrameStep; }
        }

        public static float fixedDeltaTime
        {
            get { return 0.0173f; }
        }

        public static float time
        {
            get { return (float)s_Time; }
        }

        public static float realtimeSinceStartup
        {
            get { return (float)s_UnscaledTime; }
        }

        public static int frameCount
        {
            get { return s_FrameCount; }
        }

        internal static void Reset()
        {
            s_Time = 0f;
            s_UnscaledTime = 0f;
            s_DeltaTime = 0f;
            s_FrameCount = 0;
            s_TimeScale = 1f;
        }
    }

    public static class Screen
    {
        public static int width
        {
            get { return 1080; }
        }

        public static int height
        {
            get { return 1920; }
        }
    }

    public static class Debug
    {
        /// <summary>Every error and exception logged since the host last cleared it.</summary>
        internal static readonly List<string> Errors = new List<string>();

        public static bool isDebugBuild
        {
#if DEBUG
            get { return true; }
#else
            get { return false; }
#endif
        }

        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Errors.Add(Convert.ToString(message));
            Console.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Errors.Add(exception.ToString());
            Console.WriteLine("Exception: " + exception);
        }
    }

    public static class Application
    {
        internal static bool s_IsPlaying = true;

        public static bool isPlaying
        {
            get { return s_IsPlaying; }
        }

        public static string identifier
        {
            get { return "com.studio.cnbgame"; }
        }

        public static string productName
        {
            get { return "CNBGame"; }
        }

        public static string version
        {
            get { return "1.0.0"; }
        }

        /// <summary>A device would hand the address to its browser or mail app; this one prints it.</summary>
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
        }
    }

    public static class SystemInfo
    {
        public static string deviceModel
        {
            get { return "StandIn Device"; }
        }

        public static string operatingSystem
        {
            get { return Environment.OSVersion.ToString(); }
        }
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
            Debug.Log("Handheld.Vibrate");
        }
    }
}
