/*
 * Each time it is enabled, swaps an image's sprite for the saved locale, using the first matching
 * entry in a serialized list of locale and sprite pairs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace iron.ui
{
	public class LocalizedImage : MonoBehaviour
	{
		[SerializeField]
		private Image image;

		// NOTE: Using Serializable structs within a list is first party supported as of 2018.3
		[Serializable]
		private struct LocaleSpritePair
		{
			public global::localization.TextLocalization.Locale Locale;
			public Sprite Sprite;
		}

		[SerializeField]
		private List<LocaleSpritePair> pairs;

		void OnEnable()
		{
			var locale = iron.prefs.Prefs.SavedLocale.Get().Get();
			var sprite = getSprite(locale);
			// With no entry for the locale, overrideSprite is left as it was, so the image keeps
			// whatever sprite it already shows.
			if (sprite != null)
			{
				image.overrideSprite = sprite;
			}
		}

		Sprite getSprite(global::localization.TextLocalization.Locale locale)
		{
			foreach (var pair in pairs)
			{
				if (pair.Locale == locale)
				{
					return pair.Sprite;
				}
			}

			return null;
		}
	}
}
