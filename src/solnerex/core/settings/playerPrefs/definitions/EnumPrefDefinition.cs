/*
 * Keeps an enum pref in PlayerPrefs as its integer value.
 */
using System;
using UnityEngine;

namespace solnerex.core.settings.playerPrefs.definitions
{
	/// <summary>
	/// Stores the enum's integer value.
	/// </summary>
	public class EnumPrefDefinition<T> : PrefDefinition<T> where T : struct, Enum
	{
		/// <summary>
		/// The default arrives as an integer and is turned into T here. SystemPref converts its T
		/// default to that integer first.
		/// </summary>
		public EnumPrefDefinition(string key, bool isSystem, int defaultValue, string nameSpace = "") : base(key, isSystem, (T)Enum.ToObject(typeof(T), defaultValue), nameSpace)
		{
		}

		public static EnumPrefDefinition<T> SystemPref(string key, T defaultValue)
		{
			return new EnumPrefDefinition<T>(key, true, Convert.ToInt32(defaultValue));
		}

		protected override T read(string key) => (T)Enum.ToObject(typeof(T), PlayerPrefs.GetInt(key));

		protected override void write(string key, T value) => PlayerPrefs.SetInt(key, Convert.ToInt32(value));
	}
}
