/*
 * Shows revealed cards grouped by house, with one toggle per house that has cards. The player
 * picks one card; accept passes it to selectCard, and skip advances the root node without a pick.
 * populateDialog builds a map from house to a sorted entity list, shows the matching toggles and
 * turns on the first one. Turning a toggle on fills the card slots for that house through
 * updateDiscardDeck. Update polls the visible cards for clicks, keeps one chosen card highlighted,
 * and enables accept while a card is chosen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Canis.attributes;
using Canis.components.animator;
using Canis.format.uuid;
using Canis.utils.ids;
using solnerex.core;
using solnerex.core.data.composition;
using solnerex.core.match;
using solnerex.core.match.selection.nodes;
using iron.match.input;
using iron.match.selection.nodes;
using IronCanis.data;
using IronCanis.data.attributes;
using UnityEngine;
using UnityEngine.UI;

namespace iron.match.selection.dialog
{
    public class QyburnDiscardChoiceDialog : CardChoiceDialog
    {
        /// <summary>
        /// PromptOn drives the dialog's prompt; HintFullCard highlights a single card.
        /// </summary>
        static readonly int PromptOn = Animator.StringToHash("PromptOn");
        static readonly int HintFullCard = Animator.StringToHash("HintFullCard");
        
        [SerializeField] Animator animator;
        [SerializeField] Button acceptButton;
        [SerializeField] List<HouseToggle> houseToggles;

        /// <summary>
        /// House whose toggle last triggered a fill.
        /// </summary>
        FamilyHouses selectedHouse;
        
        /// <summary>
        /// The chosen card, its entity, the house it was chosen in, and the house on display make
        /// up the selection state shared by Update and updateDiscardDeck.
        /// </summary>
        ISelectableCard currentSelectableCard;
        FamilyHouses currentSelectedCardHouse;
        FamilyHouses currentHouse;
        List<ISelectableCard> currentSelectableCards = new List<ISelectableCard>();
        EntityComponent currentCardComponent;
        
        /// <summary>
        /// Rebuilt on each populateDialog from the revealed entities.
        /// </summary>
        Dictionary<FamilyHouses, List<EntityComponent>> houseDiscardMap;
        
        protected override void onShow()
        {
            base.onShow();
            // Accept stays off until Update registers a chosen card.
            acceptButton.interactable = false;
            animator.SetBool(PromptOn, true);
        }

        protected override void onHide()
        {
            base.onHide();
            animator.SetBool(PromptOn, false);
        }

        /// <summary>
        /// Unity's per-frame Update; a null list makes it do nothing.
        /// </summary>
        void Update()
        {
            if (currentSelectableCards == null)
                return;
            
            int count = currentSelectableCards.Count;
            for (var i = 0; i < count; i++)
            {
                var selectable = currentSelectableCards[i];
                // Clicking a new card moves the highlight to it, and clicking the chosen card
                // again deselects it and turns accept off.
                if (selectable.WasSelected())
                {
                    if (selectable != currentSelectableCard)
                    {
                        currentSelectedCardHouse = currentHouse;
                        // Clears the highlight from the previous choice; hintSelectableCard
                        // ignores a null card.
                        hintSelectableCard(currentSelectableCard, false);
                        
                        currentSelectableCard = selectable;
                        currentCardComponent = getEntityComponentFromCard(currentSelectableCard);

                        hintSelectableCard(currentSelectableCard, true);
                        
                        acceptButton.interactable = true;
                        // Records the house being shown, so the highlight is restored only when
                        // this house is displayed again.
                        currentSelectedCardHouse = currentHouse;
                    }
                    else
                    {
                        hintSelectableCard(currentSelectableCard, false);
                        currentSelectableCard = null;
                        currentCardComponent = null;
                        acceptButton.interactable = false;
                    }
                }
            }
        }

        EntityComponent getEntityComponentFromCard(ISelectableCard selectableCard)
        {
            // The card object needs a SubscriptionProvider whose data holds an EntityComponent.
            return selectableCard.CardObject.GetComponent<SubscriptionProvider>().Data.GetOne<EntityComponent>();
        }

        void hintSelectableCard(ISelectableCard selectableCard, bool on)
        {
            if (selectableCard != null)
            {
                selectableCard.CardObject.GetComponent<Animator>().SetBool(HintFullCard, on);
            }
        }

        protected override void populateDialog(RevealEntityListTargetInformationNode revealEntityListTargetInformationNode)
        {
            houseDiscardMap = new Dictionary<FamilyHouses, List<EntityComponent>>();
            
            IronEntities entities = Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities;
            
            foreach (var item in revealEntityListTargetInformationNode.RevealedEntities)
            {
                // Builds a new entity from the revealed attributes, taking the owner from the
                // match entity with the same ID.
                var entity = new EntityComponent(item.Key, entities[item.Key].OwningPlayerID,
                    new MutableAttributes(item.Value, Accessibility.AccessAll));
                
                // Cards with no House value fall into the Stark group.
                FamilyHouses house = entity.GetAttribute<FamilyHouses?>(IronAttributes.House).Value ??
                                     FamilyHouses.Stark;

                if (houseDiscardMap.ContainsKey(house))
                {
                    houseDiscardMap[house].Add(entity);
                }
                else
                {
                    houseDiscardMap.Add(house, new List<EntityComponent>{entity});
                }
            }

            foreach (var item in houseDiscardMap)
            {
                // Each house's list is ordered with sortCards before any of it is shown.
                item.Value.Sort(sortCards);
            }

            Toggle firstEnabled = null;
            // The first toggle in serialized order whose house has cards becomes the default.
            foreach (var item in houseToggles)
            {
                bool hasHouse = houseDiscardMap.ContainsKey(item.House);
                item.Toggle.gameObject.SetActive(hasHouse);
                if (hasHouse)
                {
                    if (firstEnabled == null)
                    {
                        firstEnabled = item.Toggle;
                    }
                }
            }

            if (firstEnabled != null)
            {
                // Turning the toggle on fires Event_HouseDeckChanged, which fills the cards for
                // that house. A toggle that is already on fires nothing, so the handler is called
                // directly.
                bool wasOn = firstEnabled.isOn;
                firstEnabled.isOn = true;
                if (wasOn)
                {
                    Event_HouseDeckChanged(true);
                }
                // Gives the chosen toggle UI focus.
                firstEnabled.Select();
            }
        }

        public void Event_HouseDeckChanged(bool value)
        {
            if (value)
            {
                // A value of false, from a toggle turning off, is ignored; if several toggles are
                // on, each fills the slots in turn and the last one in list order wins.
                for (int i = 0; i < houseToggles.Count; i++)
                {
                    if (houseToggles[i].Toggle.isOn)
                    {
                        selectedHouse = houseToggles[i].House;
                        updateDiscardDeck(selectedHouse);
                    }
                }
            }
        }

        public void Event_SelectCard()
        {
            // Null when no card is chosen, which is the case in which accept is non-interactable.
            selectCard(currentCardComponent);
        }

        public void Event_SkipSelection()
        {
            // Advances the root node without selecting a card.
            revealNode.Root.Advance();
        }

        void updateDiscardDeck(FamilyHouses familyHouse)
        {
            currentSelectableCards.Clear();
            var list = houseDiscardMap[familyHouse];
            int i = 0;
            // Fills one slot per card, so a house needs no more cards than there are slots.
            for (; i < list.Count; i++)
            {
                cards[i].gameObject.SetActive(true);

                // Clone gives the slot its own copy of the entity.
                cards[i].Data = new DataComposition(list[i].Clone());

                var selectable = cards[i].GetComponent<ISelectableCard>();
                // The highlight returns only for the chosen card in the house it was chosen in: a
                // card chosen under one house is not lit when the same slot shows another house.
                hintSelectableCard(selectable, selectable == currentSelectableCard && currentSelectedCardHouse == familyHouse);
                
                currentSelectableCards.Add(selectable);
            }

            // Slots beyond the house's cards are hidden.
            for (; i < cards.Length; i++)
            {
                cards[i].gameObject.SetActive(false);
            }

            // Set after the fill; Update reads it when recording the chosen card's house.
            currentHouse = familyHouse;
        }
        
        /// <summary>
        /// Serializable so each house can be paired with its toggle in the inspector.
        /// </summary>
        [Serializable]
        struct HouseToggle
        {
            public FamilyHouses House;
            public Toggle Toggle;
        }
    }
}
