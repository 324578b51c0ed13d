using System;
using System.Globalization;

namespace localization
{
	public static class TextLocalization
	{
		/// <summary>
		/// Each name is the name of its strings resource, "loc/&lt;name&gt;".
		/// </summary>
		public enum Locale
		{
			en_US,
			fr_FR,
			de_DE,
			es_419,
			it_IT
		}

		/// <summary>
		/// The culture keys are compared in, whatever the player's locale.
		/// </summary>
		public static readonly CultureInfo EnglishCulture = CultureInfo.GetCultureInfo("en-US");

		public static Locale CurrentLocale;

		/// <summary>
		/// The localized texts on show; each refreshes when the strings are updated.
		/// </summary>
		public static class HumbleLibrary
		{
			public static event Action StringsUpdated;

			public static void UpdateStrings()
			{
				StringsUpdated?.Invoke();
			}
		}
	}
}
