/*
 * Keeps a string pref in PlayerPrefs. SystemPref makes a machine-wide pref whose default is the
 * empty string. An unset key yields that default through PrefDefinition, never through
 * PlayerPrefs.GetString.
 */
using UnityEngine;

namespace solnerex.core.settings.playerPrefs.definitions
{
	public class StringPrefDefinition : PrefDefinition<string>
	{
		public StringPrefDefinition(string key, bool isSystem, string defaultValue, string nameSpace = "") : base(key, isSystem, defaultValue, nameSpace)
		{
		}

		public static StringPrefDefinition SystemPref(string key, string defaultValue = "")
		{
			return new StringPrefDefinition(key, true, defaultValue);
		}

		protected override string read(string key) => PlayerPrefs.GetString(key);

		protected override void write(string key, string value) => PlayerPrefs.SetString(key, value);
	}
}
