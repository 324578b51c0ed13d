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
	public class KeyboardLayoutCheckbox : MonoBehaviour
	{
#pragma warning disable 0649 // never assigned warning

        [SerializeField]
        private Toggle checkbox;

#pragma warning restore 0649

		void OnEnable()
        {
            var shouldDisplay = iron.prefs.Prefs.SavedLocale.Get() == TextLocalization.Locale.French || iron.prefs.Prefs.SwitchedToFrench.Get();
            gameObject.SetActive(shouldDisplay);
            if (shouldDisplay) { checkbox.isOn = iron.prefs.Prefs.KeyboardLayout.Get() == iron.input.KeyboardLayout.AZERTY; }
		}

        public void Event_ToggleAzertyLayout(bool value) => iron.prefs.Prefs.KeyboardLayout.Set(value ? iron.input.KeyboardLayout.AZERTY : iron.input.KeyboardLayout.QWERTY);
    }
}
