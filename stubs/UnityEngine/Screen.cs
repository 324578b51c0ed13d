// Stand-in for the Unity engine (UnityEngine): Screen and Resolution, one window on a display with a fixed list of full-screen
// resolutions; SetResolution resizes it at once.
using System.Linq;

namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }

        public int height { get; set; }

        public override string ToString() => width + " x " + height;
    }

    public static class Screen
    {
        private static readonly Resolution[] displayModes =
        {
            new Resolution { width = 1280, height = 720 },
            new Resolution { width = 1600, height = 900 },
            new Resolution { width = 1920, height = 1080 },
            new Resolution { width = 2560, height = 1440 }
        };

        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        public static int width { get; private set; } = 1920;

        public static int height { get; private set; } = 1080;

        public static bool fullScreen { get; set; } = true;

        public static float dpi => 96f;

        public static Resolution[] resolutions => displayModes.ToArray();

        public static Resolution currentResolution => displayModes.Last();

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }

        internal static void EngineReset()
        {
            SetResolution(1920, 1080, true);
        }
    }
}
