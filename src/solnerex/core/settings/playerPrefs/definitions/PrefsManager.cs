using System.Linq;
using System.Reflection;

namespace solnerex.core.settings.playerPrefs.definitions
{
	/// <summary>
	/// Prefs named by a key known only at run time (a cutscene's, a game log flavor's).
	/// </summary>
	public static class PrefsManager
	{
		/// <summary>
		/// The machine-wide pref of the key, of the kind T, with T's default: T.SystemPref(key).
		/// </summary>
		public static T GetConfig<T>(string key) where T : class
		{
			MethodInfo systemPref = typeof(T).GetMethod("SystemPref", BindingFlags.Public | BindingFlags.Static);
			return (T)systemPref.Invoke(null, systemPref.GetParameters().Select((p, i) => i == 0 ? key : p.DefaultValue).ToArray());
		}
	}
}
