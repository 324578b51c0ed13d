/*
 * Keeps a float pref in PlayerPrefs. read is reached only when the key exists, because
 * PrefDefinition otherwise returns its own default, so PlayerPrefs' default of zero never shows.
 */
using UnityEngine;

namespace solnerex.core.settings.playerPrefs.definitions
{
	public class FloatPrefDefinition : PrefDefinition<float>
	{
		public FloatPrefDefinition(string key, bool isSystem, float defaultValue, string nameSpace = "") : base(key, isSystem, defaultValue, nameSpace)
		{
		}

		public static FloatPrefDefinition SystemPref(string key, float defaultValue = 0f)
		{
			return new FloatPrefDefinition(key, true, defaultValue);
		}

		protected override float read(string key) => PlayerPrefs.GetFloat(key);

		protected override void write(string key, float value) => PlayerPrefs.SetFloat(key, value);
	}
}
