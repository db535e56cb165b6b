// Stand-in for Unity's Time and Screen: the frame time the host feeds, and a fixed screen size (1136 x 640).
namespace UnityEngine
{
    public static class Time
    {
        internal static float levelLoadTime;
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }

        internal static void Reset() { time = deltaTime = realtimeSinceStartup = levelLoadTime = 0f; frameCount = 0; }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        /// <summary>
        /// Screen size is fixed at 1136 by 640 here, whereas Unity reports the real window or
        /// display size.
        /// </summary>
        public static int width { get; } = 1136;
        public static int height { get; } = 640;
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }
}
