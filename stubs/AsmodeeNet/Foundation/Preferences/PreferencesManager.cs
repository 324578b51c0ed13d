// Stand-in for the publisher SDK (AsmodeeNet): the SDK's display preferences.
namespace AsmodeeNet.Foundation.Preferences
{
    public enum DisplayMode
    {
        WIDE,
        Tablet
    }

    public class PreferencesManager
    {
        public DisplayMode InterfaceDisplayMode { get; set; } = DisplayMode.WIDE;
    }
}
