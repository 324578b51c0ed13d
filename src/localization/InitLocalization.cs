/*
 * Loads localized text as a command. It loads LocalizationDB for the chosen locale with en_US as
 * the default, parsing the source text with locEnumerator. It then populates platform entries and
 * finally refreshes TextLocalization.HumbleLibrary. Each step is yielded so it finishes before the
 * next one starts.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using solnerex.core.commands;
using solnerex.core.localization;
using localization;
using UnityEngine;

namespace iron.localization
{
    public class InitLocalization : Command
    {
        private const TextLocalization.Locale DEFAULT_LOCALE = TextLocalization.Locale.en_US;
        private const string LOCALE_PATH_FORMAT = "{0}/{1}";
        
        private readonly TextLocalization.Locale locale;
        private readonly bool debugMode;
        
        public InitLocalization(TextLocalization.Locale locale, bool debugMode = false)
        {
            this.locale = locale;
            this.debugMode = debugMode;
        }

        protected override IEnumerator execute()
        {
            LocalizationDB db = LocalizationDB.Instance;
            yield return db.load(locale, DEFAULT_LOCALE, locEnumerator);
            
            yield return db.populatePlatformEntries();

            TextLocalization.HumbleLibrary.UpdateStrings();
            
        }
        
        /// <summary>
        /// Turns the source text into key/value pairs, one "key=value" entry per line.
        /// </summary>
        private IEnumerable<KeyValuePair<string, string>> locEnumerator(string sourceString)
        {
            StringReader reader = new StringReader(sourceString);

            while (reader.ReadLine() is { } line)
            {
                // Only truly empty lines are skipped. A whitespace-only line has no "=", so it is
                // logged as malformed.
                if (string.IsNullOrEmpty(line)) { continue; }

                // The line is split at the first "=" only. For example, "Menu.Title=A=B" gives the
                // key "menu.title" and the value "A=B".
                string[] lineSplit = line.Split(new char[] {'='}, 2);
                if (lineSplit.Length == 2)
                {
                    // Keys are lowercased but not trimmed, so "Key =x" gives "key " with a
                    // trailing space. Values are trimmed, and each literal backslash-n becomes a
                    // newline.
                    yield return new KeyValuePair<string, string>(lineSplit[0].ToLower(TextLocalization.EnglishCulture), lineSplit[1].Trim().Replace("\\n", "\n"));
                }
                else
                {
                    Debug.LogError($"Malformed loc entry: '{line}'");
                }
            }
        }
    }
}
