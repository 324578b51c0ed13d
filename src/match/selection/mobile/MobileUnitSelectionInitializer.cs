/*
 * Polls the selection offer each frame. When a new offer is a move selection, it turns on the
 * mobile unit picker and fills one slot for each valid target whose unit type value lies from 7 to
 * 10. Slots beyond the filled ones are hidden. The picker's animator flag is cleared once the node
 * raises OnSelectionSent.
 */
using System.Collections.Generic;
using Canis.utils.ids;
using iron.match.selection.nodes;
using IronCanis.data;
using IronCanis.data.attributes;
using UnityEngine;
using solnerex.core;
using solnerex.core.match;
using solnerex.core.match.selection;
using solnerex.core.data.composition;

namespace iron.match.selection.mobile {
	
	public class MobileUnitSelectionInitializer : MonoBehaviour {
		[SerializeField]
		Animator animator;

		[SerializeField]
		List<SubscriptionProvider> unitSelectionProviders;

		private SelectionProvider selectionProvider;
		private IronEntities ironEntities;

		private MoveSelectionRequiredNode moveSelectionRequiredNode;

		private static readonly int On = Animator.StringToHash("On");

		/// <summary>
		/// Starts at 0, so the first offer with any other version triggers a check.
		/// </summary>
		private ulong cachedOfferVersion = 0;


		// Start is called before the first frame update
		void Start() {
			selectionProvider = Finder.FindOrThrow<SelectionProvider>();
			ironEntities = Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities;
		}

		// Update is called once per frame
		void Update() {
			if (selectionProvider.OfferVersion != cachedOfferVersion) {
				cachedOfferVersion = selectionProvider.OfferVersion;
				if (selectionProvider.CurrentChoice is MoveSelectionRequiredNode node) {
					this.moveSelectionRequiredNode = node;
					showUnitSelection();
				}
			}
		}

		void showUnitSelection() {
			animator.SetBool(On, true);
			moveSelectionRequiredNode.OnSelectionSent += hideUnitSelection;

			var fillIndex = 0;

			foreach (EntityID entity in moveSelectionRequiredNode.ValidTargets()) {
				EntityComponent comp = ironEntities[entity];
				var ironType = comp.GetAttribute<IronTypes?>(IronAttributes.IronType).Value ?? IronTypes.INVALID;
				if(isUnitType(ironType)) {
					// Needs at least as many providers as matching targets; with 3 matches and 5
					// providers, slots 0 to 2 are filled here and slots 3 and 4 are hidden below.
					unitSelectionProviders[fillIndex].gameObject.SetActive(true);
					var unitSelectionData = new MobileUnitSelectionDataComponent(entity, moveSelectionRequiredNode, ironType);

					unitSelectionProviders[fillIndex].Data = new DataComposition(unitSelectionData , comp.Clone());

					fillIndex++;
				}
			}

			for (int i = fillIndex; i < unitSelectionProviders.Count; i++) {
				unitSelectionProviders[i].gameObject.SetActive(false);
			}
		}

		void hideUnitSelection() {
			// Unsubscribes so the handler runs once for each shown offer.
			moveSelectionRequiredNode.OnSelectionSent -= hideUnitSelection;
			animator.SetBool(On, false);
		}

		bool isUnitType(IronTypes type	) {
			if ((int)type >= 7 && (int)type <= 10) {
				return true;
			} 

			return false;
		}
	}
}
