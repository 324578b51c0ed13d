/*
 * Keeps an int pref in PlayerPrefs. SystemPref makes a machine-wide one that defaults to 0, and
 * reads of an unset key return that default, not PlayerPrefs' own.
 */
using UnityEngine;

namespace solnerex.core.settings.playerPrefs.definitions
{
	public class IntPrefDefinition : PrefDefinition<int>
	{
		public IntPrefDefinition(string key, bool isSystem, int defaultValue, string nameSpace = "") : base(key, isSystem, defaultValue, nameSpace)
		{
		}

		public static IntPrefDefinition SystemPref(string key, int defaultValue = 0)
		{
			return new IntPrefDefinition(key, true, defaultValue);
		}

		protected override int read(string key) => PlayerPrefs.GetInt(key);

		protected override void write(string key, int value) => PlayerPrefs.SetInt(key, value);
	}
}
