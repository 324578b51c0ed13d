using localization;
using solnerex.core.localization;

namespace Canis.utils.localization
{
	/// <summary>
	/// Looks up localized text.
	/// </summary>
	public static class L
	{
		/// <summary>
		/// The key's string in the loaded locale, formatted with the args; the key itself when the
		/// locale has no such string.
		/// </summary>
		public static string LT(this string key, params object[] args)
		{
			string text = lookup(key);
			return text == null ? key : string.Format(text, args);
		}

		/// <summary>
		/// The key's string, for callers that import L's members by name.
		/// </summary>
		public static string LT(string key)
		{
			return LT(key, System.Array.Empty<object>());
		}

		public static string LT(this LocalizableText text)
		{
			return LT(text.Key);
		}

		/// <summary>
		/// Whether the loaded locale has a string for the key.
		/// </summary>
		public static bool Has(string key)
		{
			return lookup(key) != null;
		}

		private static string lookup(string key)
		{
			return LocalizationDB.Instance.Lookup(key.ToLower(TextLocalization.EnglishCulture));
		}
	}
}
