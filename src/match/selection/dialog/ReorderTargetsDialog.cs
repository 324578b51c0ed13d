/*
 * Runs a tie-breaker dialog in which the player puts targets in order by dragging house tokens.
 * The node's TargetList is a list of groups, and a group with more than one entity is a tie.
 * populateDialog flattens the groups into currentOrder, which stays aligned with reorderTokens by
 * index, and records each group's token range. A drop swaps two tokens only if both are in the
 * same group; then currentOrder is swapped to match and the whole order is sent to the node.
 * OnEnable reads selectionNode, so SelectionDialog.SetSelection has to store the node before it
 * activates this object.
 */
using Canis.extensions;
using Canis.utils.ids;
using solnerex.core;
using solnerex.core.match;
using IronCanis.data;
using IronCanis.data.attributes;
using iron.match.renderers.player;
using iron.match.selection.nodes;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace iron.match.selection.dialog
{
    public class ReorderTargetsDialog : SelectionDialog, IDropHandler
    {
        /// <summary>
        /// Describes one flattened target. StartingIndex and EndingIndex are the inclusive token
        /// range of its group; for TargetList [[A],[B,C],[D]], A gets 0..0, B and C get 1..2, and D
        /// gets 3..3.
        /// </summary>
        private struct ReorderTargetInformation
        {
            public readonly FamilyHouses House;
            public readonly EntityID EntityID;
            public readonly int StartingIndex;
            public readonly int EndingIndex;

            public ReorderTargetInformation(FamilyHouses house, EntityID entityID, int startingIndex, int endingIndex)
            {
                House = house;
                EntityID = entityID;
                StartingIndex = startingIndex;
                EndingIndex = endingIndex;
            }
        }

        [SerializeField]
        private TMP_Text promptHeader;
        [SerializeField]
        private ReorderTargetsToken[] reorderTokens;
        /// <summary>
        /// Indexed by tied group, not by group, so it needs one colour for each group with more
        /// than one member.
        /// </summary>
        [SerializeField]
        private Color[] tieGroupColors;

        private ReorderTargetsRequiredNode reorderTargetsRequired;
        /// <summary>
        /// Entry i describes the house shown on reorderTokens[i], and drops keep this true because
        /// a drop swaps the tokens and the entries together.
        /// </summary>
        private List<ReorderTargetInformation> currentOrder;

        private void Awake()
        {
            currentOrder = new List<ReorderTargetInformation>();
        }

        private void OnEnable()
        {
            // A node of any other type makes this cast throw.
            reorderTargetsRequired = (ReorderTargetsRequiredNode)selectionNode;
            populateDialog();
        }

        private void OnDisable()
        {
            reorderTargetsRequired = null;
            // Cleared here and again in populateDialog, so a dialog that is shown again starts
            // from an empty order.
            currentOrder.Clear();
        }

        private void populateDialog()
        {
            promptHeader.text = reorderTargetsRequired.Prompt.DisplayText;

            currentOrder.Clear();
            IronEntities entities = Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities;
            int tieGroupIndex = 0;
            int tokenIndex = 0;
            foreach (List<EntityID> targetList in reorderTargetsRequired.TargetList)
            {
                // This is the inclusive last token of the group; a group of three starting at
                // token 1 ends at token 3.
                int tokenEndIndex = (tokenIndex + targetList.Count) - 1;
                foreach (EntityID entityID in targetList)
                {
                    // If the entity has no house value, None is used, and SetHouse then hides the
                    // token's image.
                    FamilyHouses house = entities.All[entityID].GetAttribute<FamilyHouses?>(IronAttributes.House).Value ?? FamilyHouses.None;
                    currentOrder.Add(new ReorderTargetInformation(house, entityID, tokenIndex, tokenEndIndex));
                    // The index counts flattened targets across all groups, so reorderTokens needs
                    // at least as many entries as there are targets.
                    int index = currentOrder.Count - 1;
                    reorderTokens[index].SetHouse(house);
                    // A target that is alone in its group can't be reordered, so its image stops
                    // taking raycasts and can't be dragged.
                    reorderTokens[index].SetLocked(tokenIndex == tokenEndIndex);
                    if (tokenIndex != tokenEndIndex)
                    {
                        reorderTokens[index].SetHintColor(tieGroupColors[tieGroupIndex]);
                    }
                }
                // The colour index moves on only after a tied group, so untied groups use no
                // colour.
                if (targetList.Count > 1)
                {
                    tieGroupIndex++;
                }
                tokenIndex += targetList.Count;
            }
            // Submitting the initial order gives the node a full selection even if the player
            // never drags.
            updateSelection();
            setNonDraggingHints();
        }

        /// <summary>
        /// Both entries are found by house, so each house is expected only once; FindIndex returns
        /// the first match.
        /// </summary>
        private void swapSelection(FamilyHouses first, FamilyHouses second)
        {
            int firstIndex = currentOrder.FindIndex(x => x.House == first);
            int secondIndex = currentOrder.FindIndex(x => x.House == second);
            ReorderTargetInformation firstReorderInfo = currentOrder[firstIndex];
            currentOrder[firstIndex] = currentOrder[secondIndex];
            currentOrder[secondIndex] = firstReorderInfo;
            updateSelection();
        }

        private void updateSelection()
        {
            EntityComponent playMat = Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities.Playmat;
            // The order is submitted with the playmat's entity ID as the first argument and the
            // entity IDs in their current order.
            reorderTargetsRequired.SetSelection(playMat.EntityID, currentOrder.Select(x => x.EntityID));
        }

        /// <summary>
        /// Recomputes the same group ranges as populateDialog: every token of a tied group shows
        /// its hint and a single token hides it. This resets the narrowing done by BeginDrag.
        /// </summary>
        private void setNonDraggingHints()
        {
            int tokenIndex = 0;
            foreach (List<EntityID> targetList in reorderTargetsRequired.TargetList)
            {
                int tokenEndIndex = (tokenIndex + targetList.Count) - 1;
                if (tokenIndex == tokenEndIndex)
                {
                    reorderTokens[tokenIndex].SetHintEnabled(false);
                }
                else
                {
                    for (int i = tokenIndex; i <= tokenEndIndex; i++)
                    {
                        reorderTokens[i].SetHintEnabled(true);
                    }
                }
                tokenIndex += targetList.Count;
            }
        }

        /// <summary>
        /// Called by the dragged token, this shows hints only on the tokens of that token's group.
        /// Dragging B in the range 1..2 lights tokens 1 and 2 and hides all the others.
        /// </summary>
        public void BeginDrag(FamilyHouses house)
        {
            ReorderTargetInformation dragReorderTokenInfo = currentOrder.Find(x => x.House == house);
            for (int i = 0; i < reorderTokens.Length; i++)
            {
                reorderTokens[i].SetHintEnabled((i >= dragReorderTokenInfo.StartingIndex) && (i <= dragReorderTokenInfo.EndingIndex));
            }
        }

        /// <summary>
        /// The dialog gets the drop because the dragged token turns off its own raycasts, so the
        /// raycast finds the token under the pointer.
        /// </summary>
        public void OnDrop(PointerEventData eventData)
        {
            if (eventData.pointerDrag)
            {
                ReorderTargetsToken dragToken = eventData.pointerDrag.GetComponentInParent<ReorderTargetsToken>();
                ReorderTargetsToken swapToken = eventData.pointerCurrentRaycast.gameObject.GetComponentInParent<ReorderTargetsToken>();

                if ((dragToken != null) && (swapToken != null))
                {
                    FamilyHouses dragHouse = dragToken.House;
                    FamilyHouses swapHouse = swapToken.House;
                    ReorderTargetInformation dragReorderTokenInfo = currentOrder.Find(x => x.House == dragHouse);
                    ReorderTargetInformation swapReorderTokenInfo = currentOrder.Find(x => x.House == swapHouse);

                    // Entries match only if both are in the same group, so a target can never move
                    // out of its tie.
                    if ((dragReorderTokenInfo.StartingIndex == swapReorderTokenInfo.StartingIndex) &&
                        (dragReorderTokenInfo.EndingIndex == swapReorderTokenInfo.EndingIndex))
                    {
                        dragToken.SetHouse(swapHouse);
                        swapToken.SetHouse(dragHouse);
                        // After the SetHouse calls, these arguments are the two houses reversed,
                        // which is harmless because the swap is symmetric.
                        swapSelection(dragToken.House, swapToken.House);
                    }
                }
                // Runs whether or not a swap happened, to undo the single-group hints set by
                // BeginDrag.
                setNonDraggingHints();
            }
        }
    }
}
