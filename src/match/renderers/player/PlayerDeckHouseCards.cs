/*
 * Fills the deck inspection's card slots when the object is enabled. For a vassal deck, each slot
 * gets a clone of the matching shared vassal card. Otherwise the deck's first two children supply
 * the cards, each group sorted by strength then name and placed one after the other. The first
 * group gets the Discarded animator flag off and the second gets it on. Unused trailing slots are
 * hidden.
 */
using UnityEngine;
using solnerex.core;
using solnerex.core.data.composition;
using solnerex.core.match;
using IronCanis.match;
using System.Collections.Generic;
using System.Linq;
using IronCanis.data.attributes;
using IronCanis.archetypes.cardArchs;
using IronCanis.archetypes.cardArchs.Tutorial;
using Canis.utils.ids;

namespace iron.match.renderers.player
{
	public class PlayerDeckHouseCards : MonoBehaviour
	{
		static readonly int Discarded = Animator.StringToHash("Discarded");
		[SerializeField] SubscriptionProvider deckInspectionProvider;
		[SerializeField] SubscriptionProvider[] houseCards;

		void OnEnable()
		{
			EntityComponent deck = deckInspectionProvider.Data.GetOne<EntityComponent>();
			if (deck.GetAttribute(IronAttributes.IsVassal).Value ?? false)
			{
				List<EntityComponent> playerDeck = Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities.VassalDeck;
				for (int i = 0; i < houseCards.Length; i++)
				{
					// Each slot gets its own copy wrapped in a new DataComposition, so VassalDeck
					// needs at least as many cards as there are slots.
					houseCards[i].Data = new DataComposition(playerDeck[i].Clone());
				}
			}
			else
			{
				EntityComponent houseA = deck.Children[0];
				EntityComponent houseB = deck.Children[1];

				List<EntityComponent> discarded = houseA.Children.ToList();
				discarded.Sort(sortCards);
				List<EntityComponent> remainingCards = houseB.Children.ToList();
				remainingCards.Sort(sortCards);
				bool isTutorial = Finder.FindOrThrow<IronBaseMatch>().GetScenarioKey() == "Tutorial01";
				for (int i = 0; i < discarded.Count; i++)
				{
					SubscriptionProvider provider = houseCards[i];

					var archID = discarded[i].GetAttribute<ArchetypeID>(IronAttributes.ArchID).Value;

					// In the Tutorial01 scenario this card's slot is hidden and left empty rather
					// than closing the gap.
					if (isTutorial && archID == TutorialEuronCrowsEye.archID)
					{
						// We dont want to see the eurons crows eye
						provider.gameObject.SetActive(false);
						continue;
					}

					provider.gameObject.SetActive(true);
					provider.Data = discarded[i];
					provider.GetComponent<Animator>().SetBool(Discarded, false);
				}
				for (int i = 0; i < remainingCards.Count; i++)
				{
					// The second group starts right after the first group's full count, including
					// any hidden slot.
					SubscriptionProvider provider = houseCards[i+houseA.Children.Count];
					provider.gameObject.SetActive(true);
					provider.Data = remainingCards[i];
					provider.GetComponent<Animator>().SetBool(Discarded, true);
				}

				int cardCount = discarded.Count + remainingCards.Count;
				if (cardCount < houseCards.Length)
				{
					for (int i = cardCount; i < houseCards.Length; i++)
					{
						houseCards[i].gameObject.SetActive(false);
					}
				}
			}
		}

		static int sortCards(EntityComponent left, EntityComponent right)
		{
			int leftStr = left.GetAttribute(IronAttributes.Strength).Value ?? 0;
			int rightStr = right.GetAttribute(IronAttributes.Strength).Value ?? 0;
			// A null strength counts as 0; strengths 1 and 3 give -2, so the weaker card comes
			// first.
			if (leftStr != rightStr) return leftStr - rightStr; // order by strength first

			// Ties fall back to an ordinal comparison of display names, where a null name sorts
			// before any string.
			return string.Compare(left.GetAttribute(Canis.attributes.TCAttributes.Name).Value?.DisplayText, right.GetAttribute(Canis.attributes.TCAttributes.Name).Value?.DisplayText, System.StringComparison.Ordinal); //order by name
		}
	}
}
