/*
 * Adds order-specific animator flags to selection hinting for order tokens. Highlighting happens
 * only while the Playmat's Phase attribute is 1. After the base hinting each frame, it sets a
 * march hint when the prompt asks for a march order and the token's parent is selectable and holds
 * a march order. It also sets King's Court and raid hints based on the current choice's kind.
 */
using Canis.utils.localization;
using solnerex.core;
using solnerex.core.match.selection;
using IronCanis.data;
using UnityEngine;

namespace iron.match.selection
{
    public class OrderSelectionEntity : SelectionEntity
    {
        readonly static int KingsCourtHintHash = Animator.StringToHash("KingsCourtHintHint");
        readonly static int RaidHintHash = Animator.StringToHash("RaidHint");
        readonly static int MarchHintHash = Animator.StringToHash("MarchHint");
        readonly static int OrderHighlightHash = Animator.StringToHash("CloseIcon");

        Canis.attributes.ReadOnlyAttribute<int?> phaseAttr;

        /// <summary>
        /// Static, so every order entity shares this prompt text. It is cleared on any frame where
        /// this entity's march branch does not run.
        /// </summary>
        static string cachedPromptString;

        protected override int highlightedHash { get { return OrderHighlightHash; } }

        protected override void onEnable()
        {
            base.onEnable();

            var ironMatch = Finder.FindOrThrow<IronBaseMatch>();
            phaseAttr = ironMatch.MatchData.AnimationEntities.Playmat.GetAttribute(IronCanis.data.attributes.IronAttributes.Phase);
        }

        public override void highlight (bool on)
        {
            // Only a Phase value of 1 allows highlighting; null or any other value suppresses it.
            if (phaseAttr.Value == 1)
            {
                base.highlight(on);
            }
        }

        protected override void update()
        {
            base.update();
            var orders = model.GetAttribute<System.Collections.Generic.List<OrderTypes>>(IronCanis.data.attributes.IronAttributes.OrderType).Value;

            bool marchHintHandled = false;
            // Runs only when the base has cached a choice Version of exactly 1 and a choice
            // exists.
            if (CachedVersion == 1 && currentChoice != null)
            {
                if (currentChoice is ISelectEntities selectableEntity)
                {
                    if (cachedPromptString == null)
                    {
                        cachedPromptString = (string)(LocalizableText)currentChoice.Prompt;
                    }

                    bool marchHint;
                    if (cachedPromptString == "Choose a March order to resolve")
                    {
                        // Selectability is checked on the token's parent entity, while the March
                        // order is checked on the token's own OrderType list.
                        marchHint = selectableEntity.IsSelectable(model?.Parent.EntityID, false) && orders.Contains(OrderTypes.March);
                    }
                    else
                    {
                        marchHint = false;
                    }

                    hintAnimator.SetBool(MarchHintHash, marchHint);
                    marchHintHandled = true;
                }
            }

            if (!marchHintHandled)
            {
                cachedPromptString = null;
            }

            // The King's Court flag is on only for hinted tokens during a "RavenChoice".
            hintAnimator.SetBool(KingsCourtHintHash, isHinted && currentChoice?.Kind == "RavenChoice");
            if (currentChoice?.Kind != "RavenChoice" && currentChoice?.Kind != "AssignOrders")    // Dont show any hint when descrinding raven or assigning cards
            {
                hintAnimator.SetBool(RaidHintHash, isHinted && orders.Contains(OrderTypes.Raid));
            }
            else
            {
                hintAnimator.SetBool(RaidHintHash, false);
            }
        }
    }
}
