/*
 * Runs the objective card choice in two modes, picked by selectionNode.Kind. populateDialog sets
 * the mode and hides the public objective panel while scoring. It runs the base fill, then binds
 * the hand's first Public-framed objective to that panel. onShow starts the animator and, when
 * scoring, starts a coroutine. After one frame the coroutine rebuilds the card slots in hand order
 * from the revealed attributes. Clicks toggle selection on revealNode, and onHide clears
 * revealNode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using solnerex.core;
using solnerex.core.data.composition;
using solnerex.core.match;
using Canis.attributes;
using Canis.utils.ids;
using iron.match.selection.nodes;
using iron.util;
using IronCanis.data;
using IronCanis.data.attributes;
using UnityEngine;

namespace iron.match.selection.dialog
{
    public class AFFCObjectiveSelectChoiceDialog : CardChoiceDialog
	{
		[SerializeField]
		private SubscriptionProvider publicObjectiveProvider;

		[SerializeField]
		private Animator anim;

		private readonly int VISIBLE_HASH	= Animator.StringToHash("On");
		private readonly int DISABLED_HASH	= Animator.StringToHash("Disabled");
		
		private bool choosingObjectiveToScore;
		
		/// <summary>
		/// Looks up the match and walks to the hand on every access, so it always reflects the
		/// current hand.
		/// </summary>
		private ReadOnlyVersionedList<EntityComponent> objectivesHand => Finder.FindOrThrow<IronBaseMatch>()
			.GetLocalPlayerEntity().GetChildByName("ObjectivesHand").Children;

		protected override void handleCardSelected(GameObject card)
		{
			var subscriptionProvider = card.GetComponentInParent<SubscriptionProvider>();

			// Only cards whose provider root is this dialog's cardList and which carry an
			// EntityComponent respond.
			if (subscriptionProvider != null &&
			    getSubscriptionProviderRoot(subscriptionProvider) == cardList &&
			    subscriptionProvider.Data.TryGetOne<EntityComponent>(out EntityComponent entity))
			{
				// Clicking an already selected card unselects it and stops there. Otherwise it is
				// selected only if the node allows it.
				if (revealNode.IsSelected(entity.EntityID))
				{
					revealNode.Unselect(entity.EntityID);
					return;
				}

				if (revealNode.IsSelectable(entity.EntityID))
				{
					selectCard(entity);
				}
			}
		}

		protected override void selectCard(EntityComponent entityComp)
		{
			revealNode.Select(entityComp.EntityID);
		}

		protected override void onShow()
		{
			base.onShow();
			anim.SetBool(VISIBLE_HASH, true);

			if (choosingObjectiveToScore)
			{
				StartCoroutine(delayedShow());
			}

			
		}
		
		protected override void onHide()
		{
			anim.SetBool(VISIBLE_HASH, false);
			// handleCardSelected and delayedShow both dereference revealNode, so they rely on a
			// populate between hide and the next show.
			revealNode = null;
		}

		private IEnumerator delayedShow()
		{
			// Waiting one frame lets this rebuild apply after whatever the base show did in the
			// same frame.
			yield return null;
			for (var i = 0; i < objectivesHand.Count; i++)
			{
				var comp = objectivesHand[i];
				// Card slot i mirrors hand position i, so cards must have at least
				// objectivesHand.Count entries.
				var card = cards[i];

				// A hand objective that was not revealed leaves its slot hidden rather than
				// shifting later cards left.
				if (!revealNode.RevealedEntities.ContainsKey(comp.EntityID))
				{
					card.gameObject.SetActive(false);
					continue;
				}

				card.gameObject.SetActive(true);
				var attribs = revealNode.RevealedEntities[comp.EntityID];

				const int CARD_COMPONENT_PRIORITY = 8;
				
				// The card gets a fresh entity built from the revealed attributes at priority 8,
				// owned by the local player.
				var entityComponent = new EntityComponent(comp.EntityID,
					Finder.FindOrThrow<IronBaseMatch>().GetLocalPlayerEntity().OwningPlayerID,
					new MutableAttributes(attribs, CARD_COMPONENT_PRIORITY));

				card.Data = new DataComposition(entityComponent);

				// Revealed but untargetable objectives are greyed out. The flag is never set back
				// to false here.
				if (!revealNode.ValidTargets().Contains(comp.EntityID))
				{
					card.GetComponent<Animator>().SetBool(DISABLED_HASH, true);
				}
			}
			
			//Make sure we disable the cards that we aren't using
			for (var i = objectivesHand.Count; i < cards.Length; i++)
			{
				cards[i].gameObject.SetActive(false);
			}
		}

		protected override void populateDialog(RevealEntityListTargetInformationNode revealEntityListTargetInformationNode)
		{
			choosingObjectiveToScore = selectionNode.Kind == "ChooseObjectiveToScore";
			publicObjectiveProvider.gameObject.SetActive(!choosingObjectiveToScore);

			//Populate the dialog as the base populate dialog normally would
			base.populateDialog(revealEntityListTargetInformationNode);

			//Get the public objective we are revealing
			foreach (var comp in objectivesHand)
			{
				// The first Public objective wins. If there is none, the panel keeps its previous
				// data.
				if (comp.GetAttribute(IronAttributes.CardFrame).Value == CardFrames.Public)
				{
					publicObjectiveProvider.Data = comp;
					break;
				}
			}
		}
	}
}
