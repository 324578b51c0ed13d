/*
 * Base for dialogs that show revealed entities as cards and let the player pick one. onShow casts
 * the current selection node to a reveal node and calls populateDialog. That method builds
 * selectable entities from the revealed attributes, sorts them by strength and then name,
 * optionally collapses same-named ones, and binds them to the card slots in order. Each frame,
 * Update polls the ISelectableCard components found in Awake and passes picked cards to
 * handleCardSelected. That method checks the card's root and selectability before selectCard
 * selects it and advances the root. onHide clears the node and hides every slot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Canis.attributes;
using Canis.utils.ids;
using Canis.utils.localization;
using solnerex.core;
using solnerex.core.data.composition;
using solnerex.core.match;
using solnerex.core.match.selection;
using solnerex.core.match.selection.filtering;
using IronCanis;
using IronCanis.archetypes;
using IronCanis.data.attributes;
using iron.match.input;
using iron.match.selection.hinting;
using iron.match.selection.nodes;
using UnityEngine;
using UnityEngine.Assertions;
using Utils;

namespace iron.match.selection.dialog
{
    public abstract class CardChoiceDialog : SelectionDialog
    {
        [SerializeField]
        protected SubscriptionProvider[] cards;

        [SerializeField]
        protected Transform cardList;

        /// <summary>
        /// Entry i is bound to cards[i], so the count must not exceed cards.Length.
        /// </summary>
        protected List<EntityComponent> revealedEntities = null;
        protected RevealEntityListTargetInformationNode revealNode = null;

        /// <summary>
        /// When true, only the first card of each name is kept after sorting, which is the one with
        /// the lowest strength.
        /// </summary>
        public virtual bool HideDupes => false;

        private ISelectableCard[] selectableCards;

        private void Awake()
        {
            // Inactive children are included, so cards hidden at Awake are still polled.
            selectableCards = GetComponentsInChildren<ISelectableCard>(true);
        }

        private void Update()
        {
            foreach (ISelectableCard selectableCard in selectableCards)
            {
                if (selectableCard.WasSelected())
                {
                    handleCardSelected(selectableCard.CardObject);
                }
            }
            update();
        }

        /// <summary>
        /// Per-frame hook for subclasses, run after selection polling.
        /// </summary>
        protected virtual void update()
        {
        }

        protected virtual void handleCardSelected(GameObject card)
        {
            SubscriptionProvider provider = card.GetComponentInParent<SubscriptionProvider>();
            // The card must sit under cardList, as found by getSubscriptionProviderRoot, and be
            // selectable on the node.
            if (provider != null && getSubscriptionProviderRoot(provider) == cardList &&
                provider.Data.TryGetOne(out EntityComponent entityComp) &&
                revealNode.IsSelectable(entityComp.EntityID, true, false))
            {
                selectCard(entityComp);
            }
        }

        protected virtual void selectCard(EntityComponent entityComp)
        {
            revealNode.Select(entityComp.EntityID);
            revealNode.Root.Advance();
        }

        /// <summary>
        /// By default the provider's direct parent; subclasses override this when cards are nested
        /// deeper.
        /// </summary>
        protected virtual Transform getSubscriptionProviderRoot(SubscriptionProvider provider)
        {
            return provider.transform.parent;
        }

        protected virtual void populateDialog(RevealEntityListTargetInformationNode revealEntityListTargetInformationNode)
        {
            revealedEntities = new List<EntityComponent>();

            foreach (KeyValuePair<EntityID, ReadOnlyAttributes> refArmy in revealEntityListTargetInformationNode.RevealedEntities)
            {
                (EntityID revealedEntityID, ReadOnlyAttributes attributes) = refArmy;

                if (revealEntityListTargetInformationNode.IsSelectable(revealedEntityID))
                {
                    // The owner comes from the live animation entity, while the attributes come
                    // from the revealed data.
                    EntityComponent entityComponent = new EntityComponent(revealedEntityID,
                        matchData.AnimationEntities[revealedEntityID].OwningPlayerID,
                        new MutableAttributes(attributes, IronAttributes.EntityComponentTypeID));
                    revealedEntities.Add(entityComponent);
                }
            }
            revealedEntities.Sort(sortCards);
            if (HideDupes)
            {
                revealedEntities =
                    revealedEntities.GroupBy(entity => entity.GetAttribute(TCAttributes.Name).Value)
                        .Select(entity => entity.First()).ToList();
            }

            // Populate the dialog with cards based on what the entities are.
            for (int i = 0; i < revealedEntities.Count; i++)
            {
                cards[i].Data = new DataComposition(revealedEntities[i]);
                cards[i].gameObject.SetActive(true);

                // Cards that IronSelectionFilter accepts get a drag gesture hint at an offset that
                // depends on the card.
                if (Finder.FindOrThrow<IronSelectionFilter>().CheckValid(revealedEntities[i].EntityID))
                {
                    Gesturable gesturable = cards[i].GetComponent<Gesturable>();
                    if (gesturable)
                    {
                        gesturable.DisplayGesture(Vector2.zero);

                    }
                    Vector2 offset = getGestureOffsetForCard(revealedEntities[i]);
                    Finder.FindOrThrow<GestureHintManager>().ShowGesture(GestureKey.DragCard, true, offset);
                }

            }

            // Slots left over from a larger earlier reveal are hidden.
            for (int i = revealedEntities.Count; i < cards.Length; i++)
            {
                cards[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Fixed offsets for two archetypes, the second only in scenario "Tutorial02"; all other
        /// cards get zero.
        /// </summary>
        protected Vector2 getGestureOffsetForCard(EntityComponent card)
        {

            IronBaseMatch match = Finder.FindOrThrow<IronBaseMatch>();
            ArchetypeID archetype = card.GetAttribute(IronAttributes.ArchID).Value;
            if (archetype == IronCanis.archetypes.cardArchs.CatelynStark.archID)
            {
                return new Vector2(-115, 0);
            }
            else if (match.GetScenarioKey() == "Tutorial02" && archetype == IronCanis.archetypes.cardArchs.Tutorial.TutorialVanillaRooseBolton.archID)
            {
                return new Vector2(100, 0);
            }

            return Vector2.zero;
        }

        /* Compare cards -- logic:
         * lower strength
         * alphabetically-smaller name
         */
        protected static int sortCards(EntityComponent left, EntityComponent right)
        {
            // Missing strength counts as 0. Strength 2 against 3 returns -1, so the weaker card
            // sorts first.
            int leftStrength = left.GetAttribute(IronAttributes.Strength).Value ?? 0;
            int rightStrength = right.GetAttribute(IronAttributes.Strength).Value ?? 0;

            if (leftStrength != rightStrength)
            {
                return leftStrength - rightStrength;
            }

            ReadOnlyAttribute<LocalizableText> leftName = left.GetAttribute(TCAttributes.Name);
            ReadOnlyAttribute<LocalizableText> rightName = right.GetAttribute(TCAttributes.Name);

            // Equal strengths fall back to ordinal display-text order, where a null name sorts
            // before any non-null name.
            return string.Compare(leftName.Value?.DisplayText, rightName.Value?.DisplayText, StringComparison.Ordinal);
        }

        protected override void onShow()
        {
            gameObject.SetActive(true);

            // revealNode must be set before populateDialog, which reads selectability from it, and
            // before any card pick reaches selectCard.
            revealNode = (RevealEntityListTargetInformationNode) selectionNode;

            populateDialog(revealNode);
        }

        protected override void onHide()
        {
            gameObject.SetActive(false);

            foreach (SubscriptionProvider subscriptionProvider in cards)
            {
                subscriptionProvider.gameObject.SetActive(false);
            }

            revealNode = null;
        }
    }
}
