/*
 * Shows the campaign end-game prompt for the local player. Show finds that player's entry in the
 * match results by account id. When the entry is found, it sets the Defeat animator flag from
 * didWin, chooses the scenario's defeat text on a loss, and turns the prompt on. GameOver is
 * cleared by each Show and becomes true only once Event_ContinueToGameOver runs.
 */
using Canis.utils.localization;
using solnerex.core;
using solnerex.core.attributes;
using iron.client.audio;
using iron.client.cutScenes;
using iron.client.localization;
using iron.client.network;
using iron.match.audio;
using iron.match.network.messages;
using IronCanis;
using IronCanis.networking.messages;
using TMPro;
using UnityEngine;
using Logger = solnerex.core.Logger;

namespace iron.match.ui {
	public class TutorialCampaignEndGamePrompt : MonoBehaviour {
		[SerializeField] private Animator animator;
		[SerializeField] private TMP_Text failedText;

		public bool GameOver { get; private set; }
		private static readonly int PromptOn = Animator.StringToHash("PromptOn");
		private static readonly int Defeat = Animator.StringToHash("Defeat");
		private const string DefaultDefeatKey = "campaign.defeat";
		private const string Campaign03DefeatKey = "campaign03.defeat";
		
		public void Show(MatchResults results) {
			GameOver = false;
			
			var localPlayer = Finder.FindOrThrow<IronBaseMatch>();

			var accountID = localPlayer.GetLocalPlayerEntity().OwningPlayerID;
			
			PlayerResults results1 = null;
			
			// Entries are matched on the local player entity's owning account id, and the first
			// match wins.
			foreach (var result in results.players) {
				if (result.accountID == accountID) {
					results1 = result;
					break;
				}
			}

			// With no matching entry, no animator flag is set and the prompt stays hidden.
			if (results1 != null) {
				var didWin = results1.didWin;
				if (!didWin) {
					// Only the scenario key "Campaign03" uses its own defeat key, and every other
					// scenario uses the default. The text is set only on a loss.
					var isCampaign3 = localPlayer.GetScenarioKey() == "Campaign03";
					
					failedText.text = isCampaign3 ? L.LT(Campaign03DefeatKey) : L.LT(DefaultDefeatKey);
				}

				animator.SetBool(PromptOn, true);
				animator.SetBool(Defeat, !didWin);
			}
		}

		public void Event_ContinueToGameOver() {
			GameOver = true;
		}
	}
}
