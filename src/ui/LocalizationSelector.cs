using System.Collections;
using System.Collections.Generic;
using UnityEngine;
#if USE_UI_TOOLKIT
using UnityEngine.UIElements;
#else
#endif
using TMPro;
using Kernel = Canis.client.Kernel;
using IronCanis.match;
using iron.match;
using iron.match.online;
using Canis.utils.localization;
using iron.localization;
using localization;
using Debug = Logging.Debug;
using iron.match.commands;
using prefs = iron.prefs.Prefs;
using solnerex.core.commands;
using AsmodeeNet.Foundation;
using AsmodeeNet.Foundation.Server;
using solnerex.core.endorsement;
using AsmodeeNet.Foundation.Client;
using AsmodeeNet.UserInterface;
using iron.scenes;
using AsmodeeNet.Foundation.Localization;
using System;
using Logging;
using solnerex.core;

namespace iron.ui
{
	public class LocalizationSelector : MonoBehaviour
	{
		private TextLocalization.Locale localeToConfirm;

		// NOTE: This can probably be refactored outside of this script as this may be common in other scripts
		public event Action<TextLocalization.Locale> OnLocalizationChanged = delegate {};

		private List<TextLocalization.Locale> supportedLocales = new List<TextLocalization.Locale>()
		{
			TextLocalization.Locale.English,
			TextLocalization.Locale.German,
			TextLocalization.Locale.French,
			TextLocalization.Locale.Russian,
			TextLocalization.Locale.Italian,
			TextLocalization.Locale.FrenchCN,
			TextLocalization.Locale.SpanishES,
			TextLocalization.Locale.Polish,
			TextLocalization.Locale.Ukrainian
		};

		void OnEnable()
		{
			localeToConfirm = iron.prefs.Prefs.SavedLocale.Get().Get();
			GetComponent<TMP_Dropdown>().value = Mathf.Min(supportedLocales.IndexOf(localeToConfirm), supportedLocales.Count);
		}

		public void Event_SetLocaleToConfirm(int value)
		{
			if (value < supportedLocales.Count)
			{
				localeToConfirm = supportedLocales[value];
			}
			else
			{
				Debug.LogError("Attempting to select a locale that is not supported. Please ensure selected locale is in the supported locales list.");
			}
		}

		public void Event_ConfirmLocaleChange()
		{
			if (localeToConfirm == iron.prefs.Prefs.SavedLocale.Get().Get())
			{
				return;
			}

			CommandUtil.Execute(switchToLocale().AsCommand());
		}

		IEnumerator switchToLocale()
		{
			yield return new InitLocalization(localeToConfirm);
			iron.prefs.Prefs.SavedLocale.Set(localeToConfirm);

			// Set back the settings menu to the currently active panel
			iron.prefs.Prefs.LastMenuAnimatorState.Set("SettingsOn");

			//Now update admanager language
			LocalizationManager.Language asmodeeLang = getAsmodeeLanguageFromLocale(localeToConfirm);
			var coreApp = CoreApplication.Instance;
			var lm = coreApp.LocalizationManager;
			lm.CurrentLanguage = asmodeeLang;

			//now leave match because cards have symbols seemingly no matter what
			IronBaseMatch match = Finder.TryFind<IronBaseMatch>();
			if( match != null )
				match.Cleanup();

			//Now reload landing scene
			var stm = coreApp.SceneTransitionManager;
			stm.DisplayScene( SceneNames.Landing, AsmodeeNet.Foundation.SceneTransitionManager.TransitionType.FADE_TO_BLACK, 1.0f, true );

			//in case we need to set back a menu / bugfix weirdness while in other languages
			stm.SceneDidLoad += onSceneLoaded;
		}

		void onSceneLoaded(UnityEngine.SceneManagement.Scene scene)
		{
			var coreApp = CoreApplication.Instance;
			coreApp.SceneTransitionManager.SceneDidLoad -= onSceneLoaded;

			//resets menu to currently selected language
			OnLocalizationChanged.Invoke(localeToConfirm);
		}

		private LocalizationManager.Language getAsmodeeLanguageFromLocale(TextLocalization.Locale locale)
		{
			switch (locale)
			{
				case TextLocalization.Locale.English:
					return LocalizationManager.Language.English;
				case TextLocalization.Locale.French:
					return LocalizationManager.Language.French;
				case TextLocalization.Locale.German:
					return LocalizationManager.Language.German;
				case TextLocalization.Locale.Italian:
					return LocalizationManager.Language.Italian;
				case TextLocalization.Locale.Russian:
					return LocalizationManager.Language.Russian;
				default:
					return default(LocalizationManager.Language);
			}
		}
	}
}
