// Stand-in for the publisher SDK (AsmodeeNet): the language of the SDK's own screens, kept in the player prefs (saved at
// once), so the next run starts with it.
using UnityEngine;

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

        public Language CurrentLanguage
        {
            get => (Language)PlayerPrefs.GetInt("AsmodeeNet Language", (int)Language.English);
            set
            {
                PlayerPrefs.SetInt("AsmodeeNet Language", (int)value);
                PlayerPrefs.Save();
            }
        }
    }
}
