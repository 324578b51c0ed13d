using UnityEngine;
#if USE_UI_TOOLKIT
using UnityEngine.UIElements;
#else
using UnityEngine.UI;
#endif

using Kernel = Canis.client.Kernel;
using IronCanis.match;
using iron.match;
using iron.match.online;
using Canis.utils.localization;
using iron.localization;
using localization;
using iron.match.commands;
using prefs = iron.prefs.Prefs;
using input = iron.input.KeyboardLayout;
using solnerex.core.commands;
using AsmodeeNet.Foundation;
using AsmodeeNet.Foundation.Server;
using solnerex.core.endorsement;
using AsmodeeNet.Foundation.Client;
using AsmodeeNet.UserInterface;
using iron.scenes;
using AsmodeeNet.Foundation.Localization;
using System;
using solnerex.core.utils.linq;
using iron.match.client_server.messenger_messages;
using Object = UnityEngine.Object;
using iron.client.prompt;
using iron.prompt.data;
using iron.client.prompt.prompts;
using solnerex.core.data.composition;
using solnerex.core;

namespace iron.ui
{
	public class LocalizationChangedHandler : MonoBehaviour
	{
		[SerializeField]
		LocalizationSelector localizationSelector;

		GenericPrompt currentPrompt;
		static bool currentlySpawned = false;

		void Start()
		{
			if (prefs.SavedLocale.Get() == TextLocalization.Locale.French && !prefs.SpawnedAzertyPrompt.Get())
			{
				trySpawnAzertyModal();
				prefs.SpawnedAzertyPrompt.Set(true);
			}
			currentlySpawned = false;
		}

		void Update()
		{
			if (currentPrompt == null || currentPrompt.Resolved)
			{
				currentlySpawned = false;
			}
		}

        void OnEnable() => localizationSelector.OnLocalizationChanged += handle;

        void OnDisable() => localizationSelector.OnLocalizationChanged -= handle;

        void handle(TextLocalization.Locale newLocale)
        {
            if (newLocale == TextLocalization.Locale.French) { trySpawnAzertyModal(); }
        }

        void trySpawnAzertyModal()
        {
            if (prefs.KeyboardLayout.Get() != input.AZERTY && !currentlySpawned)
            {
				var spawnAzertyPrompt = new ShowYesNoPrompt(
					key: "prompts.azertyLayout",
					onNoClick: () => prefs.KeyboardLayout.Set(input.QWERTY),
                    onYesClick: () => prefs.KeyboardLayout.Set(input.AZERTY)
				);
				CommandUtil.Execute(spawnAzertyPrompt);
				currentPrompt = spawnAzertyPrompt.Prompt;
				currentlySpawned = true;
                prefs.SwitchedToFrench.Set(true);
			}
		}
	}
}
