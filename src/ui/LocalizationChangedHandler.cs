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
			if (iron.prefs.Prefs.SavedLocale.Get() == TextLocalization.Locale.French && !iron.prefs.Prefs.SpawnedAzertyPrompt.Get())
			{
				trySpawnAzertyModal();
				iron.prefs.Prefs.SpawnedAzertyPrompt.Set(true);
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
            if (iron.prefs.Prefs.KeyboardLayout.Get() != iron.input.KeyboardLayout.AZERTY && !currentlySpawned)
            {
				var spawnAzertyPrompt = new ShowYesNoPrompt(
					body: "prompts.azertyLayout",
					onNoSelected: () => iron.prefs.Prefs.KeyboardLayout.Set(iron.input.KeyboardLayout.QWERTY),
                    onYesSelected: () => iron.prefs.Prefs.KeyboardLayout.Set(iron.input.KeyboardLayout.AZERTY)
				);
				CommandUtil.Execute(spawnAzertyPrompt);
				currentPrompt = spawnAzertyPrompt.Prompt;
				currentlySpawned = true;
                iron.prefs.Prefs.SwitchedToFrench.Set(true);
			}
		}
	}
}
