/*
 * Holds a set of keyed localizable texts and returns the text for a key as a string.
 */
using Canis.utils.localization;
using solnerex.core.data.composition;
using solnerex.util;

namespace iron.match.components
{
    /// <summary>
    /// Pairs a lookup key with its text; the key may be left unset when only one text is held.
    /// </summary>
    public class LocalizableTextKey
    {
        public string Key;
        public LocalizableText Text;
    }
    
    public class LocalizableTextDataComponent : VersionedDataComponent
    {
        private readonly LocalizableTextKey[] localizableTextKeys;

        public LocalizableTextDataComponent(params LocalizableTextKey[] localizableTextKeys)
        {
            this.localizableTextKeys = localizableTextKeys;
            markDirty();
        }

        /// <summary>
        /// With a null or empty key the first entry's text is returned whatever its key; otherwise
        /// the first entry with an equal key wins. Null means there are no entries or no key
        /// matched.
        /// </summary>
        public string GetText(string key = null)
        {
            if (CollectionUtil.IsEmpty(localizableTextKeys))
            {
                return null;
            }

            if (string.IsNullOrEmpty(key))
            {
                return (string)localizableTextKeys[0].Text;
            }

            foreach (LocalizableTextKey localizableTextKey in localizableTextKeys)
            {
                if (localizableTextKey.Key == key)
                {
                    return (string)localizableTextKey.Text;
                }
            }

            return null;
        }
    }
}
