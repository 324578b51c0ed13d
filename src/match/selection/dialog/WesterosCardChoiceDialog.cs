/*
 * Shows revealed Westeros cards split into three decks by their Phase attribute, one deck at a
 * time, with buttons to page between decks. populateDialog fills, sorts and de-duplicates the
 * decks, then shows the lowest non-empty one. displayDeck binds the cards to the slots, adds drag
 * hints for cards the filter accepts and drives the animator. Paging takes two calls:
 * Event_NextDeck or Event_PrevDeck packs the deck away and records what comes next, and
 * Event_CheckForNextDeck later draws it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Canis.attributes;
using solnerex.core;
using solnerex.core.data.composition;
using solnerex.core.match;
using solnerex.core.match.selection;
using solnerex.core.match.selection.filtering;
using iron.match.selection.nodes;
using iron.match.selection.hinting;
using UnityEngine;
using UnityEngine.UI;
using Canis.utils.ids;
using Canis.utils.localization;
using IronCanis.data;

namespace iron.match.selection.dialog
{
    public class WesterosCardChoiceDialog : CardChoiceDialog
    {
        [SerializeField] private Animator animator;
        /// <summary>
        /// Indexed by Phase minus one; rebuilt by each populateDialog.
        /// </summary>
        private List<EntityComponent>[] Decks;
        private int currentDeckIndex = -1;
        [SerializeField] private GameObject buttonNext;
        [SerializeField] private GameObject buttonPrev;
        [SerializeField] private GameObject buttonBacker;

        private static readonly int CardsOff = Animator.StringToHash("CardsOff");
        
        /// <summary>
        /// Holds the animator bool name of the deck still to be drawn after paging;
        /// Event_CheckForNextDeck clears it.
        /// </summary>
        private string nextDeckDisplay; //One variable to decide if brand new display needed

        public override bool HideDupes => true;

        protected override Transform getSubscriptionProviderRoot(SubscriptionProvider provider)
        {
            return provider.transform.parent.parent;
        }

        protected override  void populateDialog(RevealEntityListTargetInformationNode revealEntityListTargetInformationNode)
        {
            // Phase must be 1 to 3, one deck each; any other value indexes outside the array.
            Decks = new [] {new List<EntityComponent>(), new List<EntityComponent>(), new List<EntityComponent>()};
            foreach (var kvp in revealEntityListTargetInformationNode.RevealedEntities)
            {
                if (!revealEntityListTargetInformationNode.IsSelectable(kvp.Key, false, false))
                {
                    continue;
                }
                var entityComponent = new EntityComponent(kvp.Key, matchData.AnimationEntities[kvp.Key].OwningPlayerID, new MutableAttributes(kvp.Value));
                var phase = entityComponent.GetAttribute(IronCanis.data.attributes.IronAttributes.Phase).Value.Value;
                Decks[phase - 1].Add(entityComponent);
            }

            // Walking down from the last deck leaves currentDeckIndex at the lowest non-empty
            // deck; with decks of 0, 2 and 4 cards it ends at 1.
            for (var i = Decks.Length - 1; i >= 0; i--)
            {
                var deck = Decks[i];
                if (deck.IsEmpty()) continue;
                currentDeckIndex = i;
                // Sorting first means each name keeps its first card in sort order, and GroupBy
                // keeps first-seen order, so the result stays sorted.
                deck.Sort(sortWesterosCards);
                if(HideDupes)
                    Decks[i] = deck.GroupBy(entity => entity.GetAttribute(TCAttributes.Name).Value).Select(entity => entity.First()).ToList();
            }
            displayDeck(Decks[currentDeckIndex]);
        }
    
        private void displayDeck(List<EntityComponent> deck)
        {
            for (var i = 0; i < deck.Count; i++)
            {
                cards[i].Data = new DataComposition((DataComponent) deck[i].Clone());
                cards[i].gameObject.SetActive(true);
                var ironFilter = Finder.FindOrThrow<IronSelectionFilter>();
                // Cards the filter rejects are still shown, only without gesture hints.
                if (!ironFilter.CheckValid(deck[i].EntityID))
                    continue;
                var gesturable = cards[i].GetComponent<Gesturable>();
                if (gesturable)
                {
                    gesturable.DisplayGesture(new Vector2());
                }
                var offset = getGestureOffsetForCard(deck[i]);
                Finder.FindOrThrow<GestureHintManager>().ShowGesture(GestureKey.DragCard, true, offset);
                
            }
            for (var i = deck.Count; i < cards.Length; i++)
            {
                cards[i].gameObject.SetActive(false);
            }
            // The bool name comes from the deck size, so a deck of 3 cards sets Deck3Card.
            var animDeckCard = String.Format("Deck{0}Card", Decks[currentDeckIndex].Count);
            animator.SetBool(animDeckCard, true);
            // For decks of 2, 3 and 0 cards at index 0, next shows and previous and the backer
            // follow; at index 1 only previous shows.
            buttonNext.SetActive(currentDeckIndex < Decks.Length - 1 && !Decks[currentDeckIndex + 1].IsEmpty());
            buttonPrev.SetActive(currentDeckIndex > 0 && !Decks[currentDeckIndex - 1].IsEmpty());
            buttonBacker.SetActive(buttonNext.activeSelf || buttonPrev.activeSelf);
        }

        protected override void onHide()
        {
            base.onHide();
            animator.SetBool(CardsOff, true);
        }

        private int sortWesterosCards(EntityComponent left, EntityComponent right)
        {
            var leftHouse = left.GetAttribute(TCAttributes.Name);
            var rightHouse = right.GetAttribute(TCAttributes.Name);
            return string.Compare(leftHouse.Value?.DisplayText, rightHouse.Value?.DisplayText, StringComparison.Ordinal);
        }
        
        /// <summary>
        /// Clears the current DeckNCard bool and sets CardsOff, then moves the index up without
        /// redrawing. With decks of 2, 3 and 0 cards at index 0, it clears Deck2Card, moves to 1
        /// and records Deck3Card.
        /// </summary>
        public void Event_NextDeck()
        {
            animator.SetBool(CardsOff, true);
            var animDeckCard = String.Format("Deck{0}Card", Decks[currentDeckIndex].Count);
            animator.SetBool(animDeckCard, false);
            //pack them away
            currentDeckIndex++;
            // This ignores whether the next deck is empty; displayDeck recomputes the button when
            // the deck is drawn.
            var showNext = currentDeckIndex < Decks.Length - 1;
            if (buttonNext.activeSelf != showNext)
            {
                buttonNext.SetActive(showNext);
            }
            
            nextDeckDisplay = String.Format("Deck{0}Card", Decks[currentDeckIndex].Count);
        }
    
        public void Event_PrevDeck()
        {
            animator.SetBool(CardsOff, true);
            var animDeckCard = String.Format("Deck{0}Card", Decks[currentDeckIndex].Count);
            animator.SetBool(animDeckCard, false);
            currentDeckIndex--;
            var showPrev = currentDeckIndex > 0;
            if (buttonPrev.activeSelf != showPrev)
            {
                buttonPrev.SetActive(currentDeckIndex > 0);
            }

            nextDeckDisplay = String.Format("Deck{0}Card", Decks[currentDeckIndex].Count);
        }

        /// <summary>
        /// Draws only after a paging call, so repeated calls do nothing until the next page change.
        /// </summary>
        public void Event_CheckForNextDeck()
        {
            if (!string.IsNullOrEmpty(nextDeckDisplay))
                displayDeck(Decks[currentDeckIndex]);
            nextDeckDisplay = null;
        }
    }
}
