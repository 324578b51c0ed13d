/*
 * Shows a status line about what the opponents are doing, refreshed from versioned updates of the
 * opponent action data model. Each dirty update first clears the text on certain phase and
 * sub-phase transitions. Nothing more happens while the local player has a pending choice.
 * Otherwise it counts the opponents whose IsSelecting attribute is non-empty. With one such
 * opponent, that opponent's text is shown. With several in an online match, a localized waiting
 * prompt is chosen from the playmat's combat and selection-phase attributes. dirtyUpdate relies on
 * the references that onEnable resolves.
 */
using Canis;
using Canis.utils.localization;
using solnerex.core;
using solnerex.core.data.components;
using solnerex.core.data.composition;
using solnerex.core.match;
using solnerex.core.match.selection;
using iron.match.commands;
using iron.match.components;
using iron.match.selection;
using IronCanis;
using IronCanis.data;
using IronCanis.data.attributes;
using TMPro;
using UnityEngine;

namespace iron.match.ui
{
	public class DisplayOpponentAction: VersionedSubscriber<OpponentActionDataComponent>
	{
		[SerializeField] 
		private TMP_Text action;

		private SelectionProvider selectionProvider;
		private EntityComponent playmat;
		private EntityComponent localPlayer;
		private IronBaseMatch ironMatch;
		/// <summary>
		/// Last Phase and SubPhase seen, so the text is reset only on a transition and not on every
		/// refresh.
		/// </summary>
		private int cachedPhase;
		private int cachedSubPhase;

		private const string ChoosingHouseCardsKey = "prompts.choosingHouseCards";
		private const string WaitBiddingKey = "prompts.waitBidding";
		private const string WaitPlanningKey = "prompts.waitPlanning";
		protected override void onEnable()
		{
			base.onEnable();
			selectionProvider = Finder.FindOrThrow<SelectionProvider>();
			// The playmat entity's CombatInfo and SelectionPhase attributes decide which waiting
			// prompt is used.
			playmat = solnerex.core.Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities.Playmat;
			ironMatch = Finder.FindOrThrow<IronBaseMatch>();
		}

		protected override void dirtyUpdate()
		{
			if (cachedPhase != model.Phase)
			{
				// reset string when we change phases
				if (model.Phase == 0)
				{
					// Only a change into phase 0 clears the text; changes into other phases keep
					// it, though the cached phase is updated either way.
					action.text = string.Empty;
				}
				cachedPhase = model.Phase;
			}

			if (cachedSubPhase != model.SubPhase)
			{
				// A sub-phase change clears the text unless the new sub-phase is 0 or
				// WaitForAnyInput.IsWaiting is set.
				if (model.SubPhase != 0 && !WaitForAnyInput.IsWaiting)
				{
					action.text = string.Empty;
				}
				cachedSubPhase = model.SubPhase;
			}

			// Do not display anything if there is a pending choice
			if (selectionProvider.CurrentChoice != null)
			{
				// Returning here leaves whatever text is already shown untouched.
				return;
			}

			// Check how many opponents are selecting
			int selecting = 0;
			string entry = null;
			// Example: offline with opponents A and B both selecting, reaching B makes selecting
			// 2, so entry is reset to null and the loop stops. Online, the loop runs on and entry
			// ends as the last selecting opponent's text.
			for (int i = 0; i < model.Opponents.Count; i++)
			{
				string currentSelection = (string) model.Opponents[i].GetAttribute(IronAttributes.IsSelecting).Value;
				if (!string.IsNullOrEmpty(currentSelection))
				{
					selecting++;
					if (selecting > 1 && !ironMatch.IsOnline)
					{
						// local, multiple opponents: nothing to display
						entry = null;
						break;
					}
					entry = currentSelection;
				}
			}

			// Priority is house cards, then bidding, then planning in phase 1 sub-phase 0. If none
			// applies, entry keeps the last selecting opponent's text.
			if (selecting > 1 && ironMatch.IsOnline)
			{
				if (isWaitingForHouseCardSelection())
					entry = L.LT(ChoosingHouseCardsKey);
				else if (isWaitingForBids())
					entry = L.LT(WaitBiddingKey);
				else switch (cachedPhase)
				{
					case 1: // Action phase
						if (cachedSubPhase == 0)
							entry = L.LT(WaitPlanningKey);
						break;
				}
			}

			// A null or empty entry never overwrites existing text; the text is cleared only by
			// the transition resets above.
			if (!string.IsNullOrEmpty(action.text) && string.IsNullOrEmpty(entry))
			{
				return; 
			}

			action.text = entry;
		}

		private bool isWaitingForHouseCardSelection()
		{
			var combatInfo = playmat.GetAttribute<CombatInfo>(IronAttributes.CombatInfo).Value;
			if (combatInfo == null)
				return false;

			return combatInfo.combatPhase == CombatPhases.ChooseHouseCards;
		}

		private bool isWaitingForBids()
		{
			// SelectionPhase values 1 and 2 count as bidding; null or any other value gives false.
			int? selectionPhase = playmat.GetAttribute<int?>(IronAttributes.SelectionPhase).Value;
			switch (selectionPhase)
			{
				case 1:
				case 2:
					return true;
			}

			return false;
		}
	}
}
