using System;
using System.Collections;
using System.Collections.Generic;
using Canis;
using localization;
using solnerex.core.sqlite;
using solnerex.core.sqlite.localization.provider;
using UnityEngine;

namespace solnerex.core.localization
{
	/// <summary>
	/// The strings of the current locale, read from the "loc/&lt;locale&gt;" text resource and kept
	/// in the SQLite database that the game's IDatabaseConfig names.
	/// </summary>
	public class LocalizationDB
	{
		private static LocalizationDB instance;

		public static LocalizationDB Instance => instance ?? (instance = new LocalizationDB());

		private SqliteLocaleRepository repository;

		/// <summary>
		/// Loads the locale's strings, or the fallback locale's when the locale has none.
		/// </summary>
		public IEnumerator load(TextLocalization.Locale locale, TextLocalization.Locale fallback, Func<string, IEnumerable<KeyValuePair<string, string>>> parse)
		{
			if (repository == null)
			{
				var repositoryObject = new GameObject("LocaleRepository");
				UnityEngine.Object.DontDestroyOnLoad(repositoryObject);
				repository = repositoryObject.AddComponent<SqliteLocaleRepository>();
				repository.Open(ReflectionTypeInitializer.CreateImplementation<IDatabaseConfig>());
			}
			TextAsset strings = Resources.Load<TextAsset>("loc/" + TextLocalization.ResourceName(locale)) ?? Resources.Load<TextAsset>("loc/" + TextLocalization.ResourceName(fallback));
			repository.Replace(parse(strings.text));
			TextLocalization.CurrentLocale = locale;
			yield break;
		}

		/// <summary>
		/// Entries for this platform ("key.desktop" or "key.mobile") replace the plain ones.
		/// </summary>
		public IEnumerator populatePlatformEntries()
		{
			repository.Override(Application.isMobilePlatform ? ".mobile" : ".desktop");
			yield break;
		}

		/// <summary>
		/// The string for the key, or null when the locale has none (or its repository is gone).
		/// </summary>
		public string Lookup(string key)
		{
			return repository != null ? repository.Lookup(key) : null;
		}
	}
}
