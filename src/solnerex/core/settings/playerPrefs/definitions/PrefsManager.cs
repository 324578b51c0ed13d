using System.Collections.Generic;

namespace solnerex.core.settings.playerPrefs.definitions
{
	/// <summary>
	/// The pref definitions made so far, by key: a definition registers itself when it is made.
	/// </summary>
	public static class PrefsManager
	{
		private static readonly Dictionary<string, object> byKey = new Dictionary<string, object>();

		internal static void Register(string key, object definition)
		{
			byKey[key] = definition;
		}

		/// <summary>
		/// Throws when no definition of that type has the key.
		/// </summary>
		public static T GetConfig<T>(string key) where T : class
		{
			if (byKey.TryGetValue(key, out object definition) && definition is T found)
			{
				return found;
			}
			throw new KeyNotFoundException("No pref " + typeof(T).Name + " " + key);
		}
	}
}
