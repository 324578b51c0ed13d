/*
 * Drives the in-game settings menu. On enable, it reverts the audio controller's settings model,
 * turns on the default tab and blocks camera key and zoom input. On disable, it switches every tab
 * toggle off and unblocks the camera. Tabs change through an animator integer, and quitting or
 * forfeiting runs LeaveGameCommand, behind a yes/no prompt for forfeits and for live online
 * matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using solnerex.core;
using solnerex.core.client;
using solnerex.core.commands;

using Canis.utils.localization;

using AsmodeeNet.Foundation;
using AsmodeeNet.UserInterface;

using IronCanis;
using IronCanis.match;

using iron.camera;
using iron.match;
using iron.match.commands;
using iron.match.online;
using iron.client.prompt;
using iron.client.prompt.commands;
using iron.client.prompt.prompts;
using iron.prompt.data;

// Needed for unity events to work on a list of toggles
using Toggle = UnityEngine.UI.Toggle;

namespace iron.ui
{
	public class IronSettingsMenu : MonoBehaviour
	{
		/// <summary>
		/// Animator integer parameter, hashed once; Event_ChangeMenu writes the tab index into it.
		/// </summary>
		private readonly int SETTINGS_MENU_HASH = Animator.StringToHash("SettingsMenu");

		#region References

		[SerializeField]
		private Animator anim;

		[SerializeField]
		private List<Toggle> tabToggles;

		[SerializeField]
		private Toggle defaultMenuToggle;

		[SerializeField]
		private List<Toggle> tabletToggles;

		[SerializeField]
		private Toggle defaultTabletToggle;

		private LotusAudioController controller;

		#endregion // References

		#region Callbacks

		private void Awake()
		{
			controller = Finder.FindOrThrow<LotusAudioController>();
		}

		private void OnEnable()
		{
			revertSettings();

			// Select gives the toggle focus and isOn switches it on, so the menu reopens on its
			// default tab.
			if (defaultToggle != null)
			{
				defaultToggle.Select();
				defaultToggle.isOn = true;
			}

			CameraControlProvider ccp;
			// The camera provider may be absent, so TryFind is used and blocking is skipped
			// without it.
			if (Finder.TryFind(out ccp))
			{
				ccp.BlockKeyAndZoom = true;
			}
		}

		private void OnDisable()
		{
			foreach (var toggle in toggles)
			{
				toggle.isOn = false;
			}

			CameraControlProvider ccp;
			if (Finder.TryFind(out ccp))
			{
				ccp.BlockKeyAndZoom = false;
			}
		}

		#endregion // Callbacks

		#region Callback Data Methods

		private bool isTablet;

		/// <summary>
		/// Both properties return the tablet set when isTablet is true and the menu set otherwise.
		/// </summary>
		private List<Toggle> toggles => isTablet ? tabletToggles : tabToggles;

		private Toggle defaultToggle => isTablet ? defaultTabletToggle : defaultMenuToggle;

		private AsmodeeMatch asmodeeMatch
		{
			get
			{
				// have to do it this way since asmodeeMatch is basically a wrapper for this IronMatch
				var match = Finder.TryFind<IronOnlineMatch>();
				// Null when no online match exists, which the live-match checks treat as not live.
				return match?.Match.AsmodeeMatch;
			}
		}

		#endregion // Callback Data Methods

		#region Event Methods

		private void revertSettings()
		{
			controller.Model.Revert();
		}

		public void Event_ChangeMenu(int menu)
		{
			anim.SetInteger(SETTINGS_MENU_HASH, menu);
		}

		public void Event_QuitToMenu()
		{
			if (isOnlineLiveMatch())
			{
				// The last remaining player in a live game gets a different exit warning text.
				string Key = isLastPlayerInLiveMatch() ? "prompts.pvp.livelastplayer.exit" :
					"prompts.pvp.liveplayer.exit";
						
				showConfirmationPrompt(Key,
					delegate
					{
						// False is a plain leave; Event_ForfeitGame passes true.
						CommandUtil.Execute(new LeaveGameCommand(false));
					});
			}
			else
			{
				CommandUtil.Execute(new LeaveGameCommand(false));
			}
		}

		public void Event_ForfeitGame()
		{
			showConfirmationPrompt("prompts.match.confirmForfeit", 
				delegate
				{
					CommandUtil.Execute(new LeaveGameCommand(true));
				});
		}

		private bool isOnlineLiveMatch()
		{
			return asmodeeMatch?.IsLiveGame ?? false;
		}

		private bool isLastPlayerInLiveMatch()
		{
			// With no match, comparing null to 1 gives false.
			return asmodeeMatch?.PlayersInGame == 1;
		}

		private void showConfirmationPrompt(string bodyText, Action onConfirm)
		{
			// The No button runs an empty action; only Yes invokes onConfirm.
			PromptButton PromptButton1 = new PromptButton("generic.no", delegate
			{
				return;
			});

			PromptButton PromptButton2 = new PromptButton("generic.yes", onConfirm);

			PromptButton[] buttons =
				{
					PromptButton1,
					PromptButton2
				};

			GenericPromptData promptData = new GenericPromptData(bodyText, buttons);

			// The prompt data is wrapped in a DataComposition and shown at application modal
			// scope.
			GenericPrompt prompt =
					new GenericPrompt(new solnerex.core.data.composition.DataComposition(promptData), "GenericPrompt");
			
			CommandUtil.Execute(new DisplayIronPrompt(IronModalScope.Application, prompt));
		}

		#endregion Event Methods
	}
}
