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
    }
}
