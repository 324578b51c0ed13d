using System;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace localization
{
	public static class TextLocalization
	{
		/// <summary>
		/// The first name of each locale is the name of its strings resource, "loc/&lt;name&gt;"; the game also
		/// calls the locales by language.
		/// </summary>
		public enum Locale
		{
			en_US,
			fr_FR,
			de_DE,
			es_419,
			it_IT,
			ru_RU,
			pl_PL,
			uk_UA,
			FrenchCN,
			English = en_US,
			French = fr_FR,
			German = de_DE,
			SpanishES = es_419,
			Italian = it_IT,
			Russian = ru_RU,
			Polish = pl_PL,
			Ukrainian = uk_UA
		}

		public static string ResourceName(Locale locale)
		{
			return typeof(Locale).GetFields(BindingFlags.Public | BindingFlags.Static).First(f => (Locale)f.GetValue(null) == locale).Name;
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
