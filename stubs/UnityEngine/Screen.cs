// Stand-in for the Unity engine (UnityEngine): Screen and Resolution, one window on a display with a fixed list of full-screen
// resolutions; SetResolution resizes it at once. As the engine does, the window's size and mode are kept in the player
// prefs (saved at once), so the next run starts with them.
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

        public static int width => PlayerPrefs.GetInt("Screenmanager Resolution Width", 1920);

        public static int height => PlayerPrefs.GetInt("Screenmanager Resolution Height", 1080);

        public static bool fullScreen
        {
            get => PlayerPrefs.GetInt("Screenmanager Is Fullscreen mode", 1) == 1;
            set => SetResolution(width, height, value);
        }

        public static float dpi => 96f;

        public static Resolution[] resolutions => displayModes.ToArray();

        public static Resolution currentResolution => displayModes.Last();

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            PlayerPrefs.SetInt("Screenmanager Resolution Width", width);
            PlayerPrefs.SetInt("Screenmanager Resolution Height", height);
            PlayerPrefs.SetInt("Screenmanager Is Fullscreen mode", fullscreen ? 1 : 0);
            PlayerPrefs.Save();
        }
    }
}
