/*
 * Fills the muster dialog for the area the node points at. It resolves the player being chosen
 * for, either a vassal or the local player, binds that player to the subscription provider, and
 * shows the area name and the number of muster points. It then works out whether supply blocks
 * another unit and passes the node, player, points and supply flag to each option.
 */
using System.Collections.Generic;
using Canis.attributes;
using Canis.utils.ids;
using Canis.utils.localization;
using solnerex.core;
using solnerex.core.match;
using solnerex.core.match.selection.dialogs;
using iron.match.selection.nodes;
using IronCanis.data;
using IronCanis.data.attributes;
using TMPro;
using UnityEngine;

namespace iron.match.selection.dialog
{
    public class MusterUnitsDialog : SlideOutSelectionDialog
    {
        [SerializeField] TMP_Text areaName;
        [SerializeField] TMP_Text avaiablePoints;
        [SerializeField] MusterUnitOption[] musterOptions;
        
        protected override void populateDialog()
        {
            // The cast throws unless selectionNode is a CustomChoiceRequiredNode.
            populateDialog((CustomChoiceRequiredNode)selectionNode);
        }

        /// <summary>
        /// Drops the node from every option so re-enabling them does not fill from a stale node.
        /// </summary>
        protected override void clearState()
        {
            foreach (var option in musterOptions)
            {
                option.ClearSelection();
            }
        }

        void populateDialog(CustomChoiceRequiredNode customChoiceRequiredNode)
        {
            IronBaseMatch match = Finder.FindOrThrow<IronBaseMatch>();
            EntityComponent localPlayer = match.GetLocalPlayerEntity();

            // A missing SelectingForVassal value becomes AccountID.Empty, which selects the local
            // player.
            AccountID selectingForVassal = localPlayer
                .GetAttribute(IronAttributes.SelectingForVassal)
                .Value ?? AccountID.Empty;

            EntityComponent targetPlayer = selectingForVassal != AccountID.Empty
                ? match.MatchData.AnimationEntities.GetPlayerByAccount(selectingForVassal)
                : localPlayer;

            // Views bound to this provider then show the target player's data.
            GetComponent<SubscriptionProvider>().Data = targetPlayer;

            areaName.text = (string)match.MatchData.AnimationEntities[customChoiceRequiredNode.SourceEntity]
                .GetAttribute(TCAttributes.Name)
                .Value;

            // Points equal how often the area appears in this list; for [A, B, A] with area A that
            // is 2.
            var values = targetPlayer
                .GetAttribute<List<EntityID>>(IronAttributes.FiniteSelectionOfEntities).Value;
            int availablePointTotal = 0;
            for (int i = 0; i < values.Count; i++)
            {
                if (values[i] == customChoiceRequiredNode.SourceEntity)
                {
                    availablePointTotal++;
                }
            }

            avaiablePoints.text = L.LT("muster.availablepoints", availablePointTotal.ToString());

            int unitAmount = SelectionUtil.GetChildUnitCount(match.MatchData.AnimationEntities[customChoiceRequiredNode.SourceEntity]);
            // Supply locks when the highest available army size is not above the area's unit
            // count: 3 units with a highest size of 3 locks, and a size of 4 does not.
            int needed = SelectionUtil.GetHighestAvailableArmySize(targetPlayer, unitAmount);
            bool supplyLocked = needed <= unitAmount;
            
            foreach (var option in musterOptions)
            {
                // Every option gets the target player, so pool counts come from the vassal
                // when choosing for one.
                option.SetSelection(customChoiceRequiredNode, targetPlayer, availablePointTotal, supplyLocked);
            }
        }
    }
}
