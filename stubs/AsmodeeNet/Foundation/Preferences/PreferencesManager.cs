// Stand-in for the publisher SDK (AsmodeeNet): the SDK's display preferences.
namespace AsmodeeNet.Foundation.Preferences
{
    // The game names the small-screen interface several ways; they are one value.
    public enum DisplayMode
    {
        WIDE,
        Tablet,
        Small = Tablet,
        Mobile = Tablet,
        mobile = Tablet,
        MOBILE = Tablet,
        PHONE = Tablet
    }

    public class PreferencesManager
    {
        public DisplayMode InterfaceDisplayMode { get; set; } = DisplayMode.WIDE;

        // Raised when the screen's shape changes; the stand-in's screen keeps its shape.
        public event System.Action AspectDidChange;

        // Whether the screen has the 4:3 shape of a tablet.
        public bool Is4By3 => UnityEngine.Mathf.Abs((float)UnityEngine.Screen.width / UnityEngine.Screen.height - 4f / 3f) < 0.01f;
    }
}
