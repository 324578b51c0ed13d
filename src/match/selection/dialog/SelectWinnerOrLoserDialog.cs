/*
 * Shows every target from the node's groups as one flat, sorted row of house tokens and lets the
 * player pick one. A click swaps the clicked entity into position 0. The dialog then submits the
 * full order to the node and advances the node if it allows that. populateDialog appends to
 * currentOrder without clearing it, so it depends on OnDisable having emptied the list.
 */
using Canis.extensions;
using Canis.utils.ids;
using solnerex.core;
using solnerex.core.match;
using IronCanis.data;
using IronCanis.util;
using iron.util;
using iron.match.selection.nodes;
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.EventSystems;

namespace iron.match.selection.dialog
{
    public class SelectWinnerOrLoserDialog : SelectionDialog, IPointerClickHandler
    {
        [SerializeField]
        private SubscriptionProvider[] houseTokens;

        private ReorderTargetsRequiredNode reorderTargetsRequired;
        private List<EntityComponent> currentOrder;
        private IronBaseMatch ironMatch;

        private void Awake()
        {
            currentOrder = new List<EntityComponent>();
        }

        private void OnEnable()
        {
            reorderTargetsRequired = (ReorderTargetsRequiredNode)selectionNode;
            populateDialog();
        }

        private void OnDisable()
        {
            reorderTargetsRequired = null;
            currentOrder.Clear();
        }

        private void populateDialog()
        {
            ironMatch = Finder.FindOrThrow<IronBaseMatch>();

            currentOrder.AddRange(reorderTargetsRequired.TargetList.SelectMany(entityIDs =>
                entityIDs.Select(entityID => ironMatch.MatchData.AnimationEntities.All[entityID]))
            );
            
            // The sort is done with FamilyHouseSortComparer, and that sorted order sets which
            // token shows which entity.
            currentOrder.Sort(new FamilyHouseSortComparer(FamilyHouses.None));

            for (int i = 0; i < currentOrder.Count; i++)
            {
                houseTokens[i].Data = currentOrder[i];
                houseTokens[i].gameObject.SetActive(true);
            }

            // Slots past the number of targets are hidden, so at most houseTokens.Length targets
            // can be shown.
            for (int j = currentOrder.Count; j < houseTokens.Length; j++)
            {
                houseTokens[j].gameObject.SetActive(false);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // The clicked object's nearest SubscriptionProvider supplies the entity; a click that
            // yields no entity does nothing.
            if (eventData.rawPointerPress.GetComponentInParent<SubscriptionProvider>().Data.TryGetOne(out EntityComponent entityComponent))
            {
                EntityID entityID = entityComponent.EntityID;
                // The loop starts at 1, so clicking the entity already in front leaves the order
                // unchanged, but the order is still submitted.
                for (int i = 1; i < currentOrder.Count; i++)
                {
                    if (currentOrder[i].EntityID == entityID)
                    {
                        EntityComponent entity = currentOrder[0];
                        currentOrder[0] = currentOrder[i];
                        currentOrder[i] = entity;
                        break;
                    }
                }

                EntityComponent playMat = ironMatch.MatchData.AnimationEntities.Playmat;
                reorderTargetsRequired.SetSelection(playMat.EntityID, currentOrder.Select(x => x.EntityID));

                // Advancing is left to the node's MayAdvance, so one click can complete the
                // choice.
                if (reorderTargetsRequired.MayAdvance)
                {
                    reorderTargetsRequired.Advance();
                }
            }

        }
    }
}
