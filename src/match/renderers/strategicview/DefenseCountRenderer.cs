/*
 * Shows a defence strength number for an area on the strategic view. In its default mode
 * dirtyUpdate totals the area's child tokens by type and hides the root object when the total is
 * zero. When combat info exists, unit tokens count only if they are among the defending units
 * recorded there. With useInitialDefendingSupport set, it instead shows the combat's defender
 * score plus initial support, or the neutral force's strength, or the strength the current
 * combat-target selection node gives this area. onEnable caches the selection provider, match and
 * combat-info attribute that dirtyUpdate reads.
 */
using Canis;
using Canis.attributes;
using Canis.utils.ids;
using IronCanis.data;
using IronCanis.data.attributes;
using iron.util;
using System;
using System.Linq;
using TMPro;
using UnityEngine;

namespace iron.match.renderers.strategicview
{
    public class DefenseCountRenderer : VersionedSubscriber<solnerex.core.match.EntityComponent>
    {
        [SerializeField]
        private GameObject root;
        [SerializeField]
        private TMP_Text count;
        [SerializeField]
        private bool useInitialDefendingSupport = false;

        private iron.match.selection.SelectionProvider selectionProvider;
        private IronBaseMatch ironMatch;
        private IAttribute<CombatInfo> combatInfoAttr;

        protected override void onEnable()
        {
            selectionProvider = solnerex.core.Finder.FindOrThrow<iron.match.selection.SelectionProvider>();
            ironMatch = solnerex.core.Finder.FindOrThrow<IronBaseMatch>();
            // Combat info is read from the animation entities' playmat, while the Ash phase check
            // below reads the match's own playmat.
            combatInfoAttr = ironMatch.MatchData.AnimationEntities.Playmat.GetAttribute(IronAttributes.CombatInfo);

            // Draws once on enable so the number is set before any change arrives.
            dirtyUpdate();
        }

        protected override void dirtyUpdate()
        {
            // No entity bound yet, so the text is left as is.
            if(model == null)
            {
                return;
            }

            var defenderVS = 0;
            if (useInitialDefendingSupport)
            {
                // A combat counts only when the info exists, is not CombatInfo.Empty and has a
                // defender other than AccountID.Empty; a null defender passes this test.
                if(combatInfoAttr.Value != null && combatInfoAttr.Value != CombatInfo.Empty && combatInfoAttr.Value.Defender != AccountID.Empty)
                {
                    // Null defender in a neutral-force combat: the number is the Strength of the
                    // Neutral child of the combat zone, 0 if unset.
                    if (combatInfoAttr.Value.Defender == null && combatInfoAttr.Value.IsNeutralForceCombat)
                    {
                        var zone = ironMatch.MatchData.AnimationEntities[combatInfoAttr.Value.combatZone];
                        var neutral = zone.GetChildByIronType(IronTypes.Neutral);

                        defenderVS += neutral.GetAttribute(IronAttributes.Strength).Value ?? 0;
                    }
                    else 
                    {
                        // Otherwise total = every initial support amount plus DefenderScore; e.g.
                        // supports of 1 and 2 with a score of 3 show 6.
                        foreach (var support in combatInfoAttr.Value.InitialDefendingSupport)
                        {
                            defenderVS += support.supportAmt;
                        }

                        defenderVS += combatInfoAttr.Value.DefenderScore(ironMatch.Match);
                    }

                    // This mode returns before the root visibility step, so root is never toggled
                    // here.
                    count.text = defenderVS.ToString();
                    return;
                }

                // With no qualifying combat, the value comes from the selection node's per-entity
                // target map. If the choice is another node type, or this area has no entry, the
                // text keeps its previous value.
                if (selectionProvider.CurrentChoice is iron.match.selection.nodes.IronCombatTargetInformationNode combatInfoNode)
                {
                    var combatInfos = combatInfoNode.VisualCombatTargets;

                    if (combatInfos.ContainsKey(model.EntityID))
                    {
                        count.text = combatInfos[model.EntityID].strength.ToString();
                    }
                }
                return;
            }

            // Example: a Keeps, a Walls and a Garrison of Strength 2 give 1 + 2 + 2 = 5; child
            // types without a case add nothing.
            foreach(var child in model.Children)
            {
                IronTypes type = child.GetAttribute(IronAttributes.IronType).Value ?? IronTypes.None;

                if(combatInfoAttr.Value != null)
                {
                    //Because of async loop, we might have still have units in the zone that no longer exist. Only show the values of unit set via combatInfo.
                    if (isUnitType(type) && combatInfoAttr.Value.DefendingUnitIDs(ironMatch.Match) != null && !combatInfoAttr.Value.DefendingUnitIDs(ironMatch.Match).Contains(child.EntityID))
                    {
                        continue;
                    }
                }

                switch (type)
                {
                    case IronTypes.Boats:
                    case IronTypes.Keeps:
                        defenderVS += 1;
                        break;
                    case IronTypes.Walls:
                        defenderVS += 2;
                        break;
                    case IronTypes.Garrison:
                        defenderVS += child.GetAttribute(IronAttributes.Strength).Value ?? 0;
                        break;
                    // An Ash token counts only with a Defense order. While Phase is 1 and
                    // ActionSubPhase is 0, only the local player's own such tokens count, and
                    // other players' are left out.
                    case IronTypes.Ash: //Check for local player
                        var orders = child.GetAttribute(IronAttributes.OrderType).Value;
                        if (!orders.Contains(OrderTypes.Defense))
                        {
                            continue;
                        }

                        var isOwned = ironMatch.GetLocalPlayerEntity().OwningPlayerID == child.OwningPlayerID;
                        var ashCheck = ironMatch.Match.Playmat.GetAttribute(IronAttributes.Phase).Value == 1 && ironMatch.Match.Playmat.GetAttribute(IronAttributes.ActionSubPhase).Value == 0;
                        if (!ashCheck || isOwned)
                        {
                            defenderVS += child.GetAttribute(IronAttributes.Strength).Value ?? 0;
                        }
                        break;
                    case IronTypes.Neutral:
                        //when play power cards in defense in the strat view, there's weird edge cases where locked area dissapears and still counts neutral force. Just making sure that area isn't locked
                        bool? lockedArea = model.GetAttribute(IronAttributes.LockedArea).Value;
                        // A missing LockedArea value is treated as unlocked.
                        if (lockedArea.HasValue && lockedArea.Value != false) 
                            continue;
                        defenderVS += child.GetAttribute(IronAttributes.Strength).Value ?? 0;
                        break;
                }
            }

            count.text = defenderVS.ToString();

            // root is optional; when set, it is shown only for a positive total.
            if(root != null)
            {
                root.SetActive(defenderVS > 0);
            }
        }

        /// <summary>
        /// These are the child types checked against the combat's defending unit IDs in the default
        /// mode.
        /// </summary>
        private bool isUnitType(IronTypes type)
        {
            switch(type)
            {
                case IronTypes.Keeps:
                case IronTypes.Boats:
                case IronTypes.Walls:
                    return true;
                default:
                    return false;
            }
        }
    }
}
