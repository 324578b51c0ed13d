// Stand-in for the publisher SDK (AsmodeeNet): the language of the SDK's own screens.
namespace AsmodeeNet.Foundation.Localization
{
    public class LocalizationManager
    {
        public enum Language
        {
            English,
            French,
            German,
            Italian,
            Russian
        }

        public Language CurrentLanguage { get; set; }
    }
}
