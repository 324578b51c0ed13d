/*
 * Stores a bool in PlayerPrefs as the integer 1 or 0, and when reading, any non-zero integer
 * counts as true. SystemPref makes a machine-wide pref that is false unless given.
 */
using UnityEngine;

namespace solnerex.core.settings.playerPrefs.definitions
{
	public class BoolPrefDefinition : PrefDefinition<bool>
	{
		public BoolPrefDefinition(string key, bool isSystem, bool defaultValue, string nameSpace = "") : base(key, isSystem, defaultValue, nameSpace)
		{
		}

		public static BoolPrefDefinition SystemPref(string key, bool defaultValue = false)
		{
			return new BoolPrefDefinition(key, true, defaultValue);
		}

		protected override bool read(string key) => PlayerPrefs.GetInt(key) != 0;

		protected override void write(string key, bool value) => PlayerPrefs.SetInt(key, value ? 1 : 0);
	}
}
