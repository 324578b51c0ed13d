/*
 * Shows the houses of a bidding track in slot order and, when a tie must be broken, lets the
 * player reorder tied houses by drag and drop. SetTieSelection lays out the tie groups through
 * DisplayTies, which fills currentOrder and the house slots, then stores the node and sends the
 * starting order with updateSelection. The drag handlers act only while a node is stored:
 * OnBeginDrag spawns a copy of a house image for a house in a group of more than one, OnDrag moves
 * it, and OnEndDrag destroys it. OnDrop moves the dragged house to the drop target's slot within
 * the same group and sends the new order again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Canis.utils.ids;
using solnerex.core;
using solnerex.core.match;
using iron.match.renderers.player;
using iron.match.selection.nodes;
using iron.util;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace iron.match.selection.dialog
{
    public class BidOnTrackDialogTrackRenderer : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler
    {
        /// <summary>
        /// House slots by track position; the same index is used for hints and currentOrder.
        /// </summary>
        [SerializeField]
        private HouseUISprite[] houseSprites;

        /// <summary>
        /// One hint per slot, tinted with its tie group's colour and shown only for slots in a
        /// group with more than one member.
        /// </summary>
        [SerializeField]
        private Image[] hints;

        /// <summary>
        /// Indexed by a counter that advances once per multi-member tie group.
        /// </summary>
        [SerializeField]
        private Color[] tieGroupColors;

        /// <summary>
        /// Floating copy of the dragged house image; non-null means a drag is in progress, and
        /// OnBeginDrag starts a new one only when it is null.
        /// </summary>
        private RectTransform dragTransform;
        /// <summary>
        /// Provider under the pointer when the drag began; OnDrop reads its Data to find the
        /// dragged entry.
        /// </summary>
        private SubscriptionProvider dragProvider;
        /// <summary>
        /// Non-null only while a tie is being broken; every drag handler returns early or cleans up
        /// when it is null.
        /// </summary>
        private ReorderTargetsRequiredNode reorderTargetsRequiredNode;

        /// <summary>
        /// An entity plus the inclusive range of track positions its tie group covers. Two entries
        /// are in the same group exactly when their StartingIndex values match. Example: groups [A]
        /// and [B, C] give A (0,0), B (1,2) and C (1,2).
        /// </summary>
        private struct ReorderTargetInformation
        {
            public readonly EntityComponent Entity;
            public readonly int StartingIndex;
            public readonly int EndingIndex;

            public ReorderTargetInformation(
                EntityComponent entity,
                int startingIndex,
                int endingIndex
            )
            {
                Entity = entity;
                StartingIndex = startingIndex;
                EndingIndex = endingIndex;
            }
        }

        /// <summary>
        /// List position equals slot index, so reorders here must be mirrored into houseSprites.
        /// </summary>
        private List<ReorderTargetInformation> currentOrder;

        /// <summary>
        /// Set to true on a slot's Animator whenever that slot starts showing a different house.
        /// </summary>
        private static readonly int CTA = Animator.StringToHash("CTA");

        private void Awake()
        {
            currentOrder = new List<ReorderTargetInformation>();
            foreach (Image i in hints)
            {
                i.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Slots are indexed by list position, so players.Count must not exceed
        /// houseSprites.Length. Null entries hide their slot, slots past the list are hidden, and a
        /// slot that already showed a different entity gets the CTA flag. A list that
        /// CollectionUtil.IsEmpty does not report as empty clears the stored node, which stops drag
        /// reordering.
        /// </summary>
        public void SetDisplayedPlayers(List<EntityComponent> players)
        {
            foreach (Image snakeCardArea in hints)
            {
                snakeCardArea.gameObject.SetActive(false);
            }
            for (int i = 0; i < players.Count; i++)
            {
                if (players[i] != null)
                {
                    SubscriptionProvider provider = houseSprites[i].GetComponentInParent<SubscriptionProvider>();
                    EntityComponent oldComp = provider.Data?.TryGetOne<EntityComponent>();
                    if (oldComp != null && oldComp != players[i])
                    {
                        Animator houseSpritesAnimator = provider.GetComponent<Animator>();
                        houseSpritesAnimator.SetBool(CTA, true);
                    }
                    provider.Data = players[i];
                    houseSprites[i].HouseImage.gameObject.SetActive(true);
                }
                else
                {
                    houseSprites[i].HouseImage.gameObject.SetActive(false);
                }
            }
            for (int i = players.Count; i < houseSprites.Length; i++)
            {
                houseSprites[i].HouseImage.gameObject.SetActive(false);
            }

            if (!CollectionUtil.IsEmpty(players))
            {
                reorderTargetsRequiredNode = null;
            }
        }

        /// <summary>
        /// DisplayTies must run first, because it fills currentOrder. The node is stored before
        /// updateSelection because that method calls SetSelection on it.
        /// </summary>
        public void SetTieSelection(ReorderTargetsRequiredNode reorderTargetsRequiredNode)
        {
            DisplayTies(reorderTargetsRequiredNode.TargetList);
            this.reorderTargetsRequiredNode = reorderTargetsRequiredNode;
            updateSelection();
        }

        /// <summary>
        /// Flattens the tie groups into consecutive slots and moves the throne token holder to the
        /// front of its own group. The swap writes into the caller's lists. Example: a group [B, C,
        /// A] where A holds the token gives j = 2 and becomes [A, C, B].
        /// </summary>
        public void DisplayTies(List<List<EntityID>> tieGroups)
        {
            IronEntities animEntities = Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities;
            if (currentOrder == null)
            {
                currentOrder = new List<ReorderTargetInformation>();
            }
            currentOrder.Clear();
            int currentColorIndex = 0;
            int i = 0;
            int thronePriorityIndex = -1;
            EntityID thronePriorityPlayerID = null;
            foreach (List<EntityID> tieGroup in tieGroups)
            {
                // Inclusive last slot of this group; a group of two starting at 1 ends at 2.
                int endingIndex = i + tieGroup.Count - 1;
                // If there ties and one of them holds the iron throne, they have priority.
                if (thronePriorityIndex < 0)
                {
                    for (int j = 0; j < tieGroup.Count; j++)
                    {
                        EntityID player = tieGroup[j];
                        if (animEntities.All[player].GetChildByName("IronThroneToken") != null)
                        {
                            thronePriorityIndex = j;
                            thronePriorityPlayerID = player;
                            break;
                        }
                    }
                }
                
                // thronePriorityIndex carries over into later groups, so the bounds and identity
                // checks confine the swap to the group that really holds the holder at that index.
                if (thronePriorityIndex >= 0 && thronePriorityPlayerID != tieGroup[0] && thronePriorityIndex < tieGroup.Count
                    && tieGroup[thronePriorityIndex] == thronePriorityPlayerID)
                {
                    EntityID tmpPlayer = tieGroup[0];
                    tieGroup[0] = tieGroup[thronePriorityIndex];
                    tieGroup[thronePriorityIndex] = tmpPlayer;
                }
                
                // Every member of the group gets the same range, and its slot is the entry's new
                // position in currentOrder.
                foreach (EntityID playerID in tieGroup)
                {
                    ReorderTargetInformation newPlayerInfo =
                        new ReorderTargetInformation(animEntities[playerID], i, endingIndex);
                    currentOrder.Add(newPlayerInfo);
                    int lastIndex = currentOrder.Count - 1;
                    SubscriptionProvider player =
                        houseSprites[lastIndex].GetComponentInParent<SubscriptionProvider>();
                    if (player != null)
                    {
                        player.Data = animEntities[playerID];
                        houseSprites[lastIndex].HouseImage.gameObject.SetActive(true);
                        hints[lastIndex].color = tieGroupColors[currentColorIndex];
                        // i and endingIndex differ only when the group has more than one member.
                        hints[lastIndex].gameObject.SetActive(i != endingIndex);
                    }
                }
                // Single-member groups do not use up a colour, so neighbouring ties still get
                // distinct colours.
                if (tieGroup.Count > 1)
                {
                    currentColorIndex++;
                }

                i += tieGroup.Count;
            }

            // For slots past the laid-out houses, the image stays enabled only if the provider on
            // the sprite object itself still holds data. The loop above instead reads the provider
            // through GetComponentInParent.
            for (int tieHintIndex = i; tieHintIndex < houseSprites.Length; tieHintIndex++)
            {
                SubscriptionProvider racingHouse = houseSprites[tieHintIndex].GetComponent<SubscriptionProvider>();
                houseSprites[tieHintIndex].HouseImage.enabled = racingHouse.Data != null;
            }
        }

        /// <summary>
        /// Sends the playmat ID and the entity IDs in current slot order.
        /// </summary>
        private void updateSelection()
        {
            EntityComponent playmatEntity = Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities.Playmat;
            reorderTargetsRequiredNode.SetSelection(playmatEntity.EntityID,
                currentOrder.Select(x => x.Entity.EntityID));
        }

        /// <summary>
        /// A copy is made only when the pressed house belongs to a multi-member group. dragProvider
        /// is still set when no copy is made.
        /// </summary>
        public void OnBeginDrag(PointerEventData eventData)
        {
            if (reorderTargetsRequiredNode == null)
            {
                return;
            }
            if (dragTransform == null && eventData.rawPointerPress != null)
            {
                dragProvider = eventData.rawPointerPress.GetComponentInParent<SubscriptionProvider>();
                if (dragProvider != null && dragProvider.Data.TryGetOne(out EntityComponent house))
                {
                    foreach (ReorderTargetInformation info in currentOrder)
                    {
                        if (info.Entity.EntityID == house.EntityID)
                        {
                            if (info.StartingIndex != info.EndingIndex)
                            {
                                GameObject houseSpriteObj = dragProvider.GetComponentInChildren<HouseUISprite>()
                                    .HouseImage.gameObject;
                                // The copy is parented to the enclosing BidOnTrackDialog so it can
                                // move freely over the track.
                                dragTransform = Instantiate(houseSpriteObj, GetComponentInParent<BidOnTrackDialog>()
                                    .transform, false).transform as RectTransform;
                                // The copy follows the pointer; turning off raycasts lets the drop
                                // raycast reach the slot underneath instead of the copy.
                                foreach (Graphic g in dragTransform.GetComponentsInChildren<Graphic>())
                                {
                                    g.raycastTarget = false;
                                }
                            }
                        }
                    }
                }
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            // If the tie selection ended mid-drag, the copy is removed on the next move.
            if (reorderTargetsRequiredNode == null)
            {
                if (dragTransform != null)
                {
                    Destroy(dragTransform.gameObject);
                    dragTransform = null;
                }
                return;
            }
            // The copy's own rect is used as the plane for converting the screen point to a world
            // point.
            if (dragTransform != null &&
                RectTransformUtility.ScreenPointToWorldPointInRectangle(dragTransform, eventData.position,
                    eventData.pressEventCamera, out Vector3 worldPoint))
            {
                dragTransform.position = worldPoint;
            }
        }

        /// <summary>
        /// Both paths destroy the copy and forget the provider; the node check only skips nothing
        /// else here.
        /// </summary>
        public void OnEndDrag(PointerEventData eventData)
        {
            if (reorderTargetsRequiredNode == null)
            {
                if (dragTransform != null)
                {
                    Destroy(dragTransform.gameObject);
                    dragTransform = null;
                }
                dragProvider = null;
                return;
            }
            if (dragTransform != null)
            {
                Destroy(dragTransform.gameObject);
                dragTransform = null;
            }
            dragProvider = null;
        }

        /// <summary>
        /// Acts only when both houses are found in currentOrder, differ, and share a StartingIndex,
        /// so houses never leave their tie group. The direction of the drop chooses the shifting
        /// method, and the new order is sent afterwards.
        /// </summary>
        public void OnDrop(PointerEventData eventData)
        {
            if (reorderTargetsRequiredNode == null)
            {
                return;
            }
            Debug.Log($"BidOnTrackDialogTrackRenderer OnDrop {eventData}");
            SubscriptionProvider swapProvider = eventData.pointerCurrentRaycast.gameObject
                .GetComponentInParent<SubscriptionProvider>();
            if (swapProvider != null)
            {
                // Entries are matched by comparing each entity's Composition with the provider's
                // Data.
                int dragIndex = currentOrder.FindIndex(x => x.Entity.Composition == dragProvider.Data);
                int swapIndex = currentOrder.FindIndex(x => x.Entity.Composition == swapProvider.Data);
                if (dragIndex != -1 && swapIndex != -1 && dragIndex != swapIndex
                    && currentOrder[dragIndex].StartingIndex == currentOrder[swapIndex].StartingIndex)
                {
                    if (swapIndex < dragIndex)
                    {
                        reorderPlayersDown(swapIndex, dragIndex);
                    }
                    else
                    {
                        reorderPlayersUp(swapIndex, dragIndex);
                    }
                    updateSelection();
                }
            }
        }

        /// <summary>
        /// Moves the dragged entry back to swapIndex and shifts the entries between forward by one.
        /// Example: [A,B,C,D] with swap 1 and drag 3 becomes [A,D,B,C].
        /// </summary>
        private void reorderPlayersDown(int swapIndex, int dragIndex)
        {
            // Snapshot, so reads see the original order while currentOrder is overwritten.
            List<ReorderTargetInformation> tmpList = new List<ReorderTargetInformation>(currentOrder);
            for (int i = swapIndex; i < dragIndex; i++)
            {
                if (i == swapIndex)
                {
                    currentOrder[i] = tmpList[dragIndex];
                    currentOrder[i + 1] = tmpList[swapIndex];

                    updateHouseData(i, tmpList[dragIndex].Entity);
                    updateHouseData(i + 1, tmpList[swapIndex].Entity);
                }
                else
                {
                    currentOrder[i + 1] = tmpList[i];
                    updateHouseData(i + 1, tmpList[i].Entity);
                }
            }
        }

        /// <summary>
        /// Moves the dragged entry forward to swapIndex and shifts the entries between back by one.
        /// Example: [A,B,C,D] with swap 2 and drag 0 becomes [B,C,A,D].
        /// </summary>
        private void reorderPlayersUp(int swapIndex, int dragIndex)
        {
            List<ReorderTargetInformation> tmpList = new List<ReorderTargetInformation>(currentOrder);
            for (int i = swapIndex; i > dragIndex; i--)
            {
                if (i == swapIndex)
                {
                    currentOrder[i] = tmpList[dragIndex];
                    currentOrder[i - 1] = tmpList[swapIndex];

                    updateHouseData(i, tmpList[dragIndex].Entity);
                    updateHouseData(i - 1, tmpList[swapIndex].Entity);
                }
                else
                {
                    currentOrder[i - 1] = tmpList[i];
                    updateHouseData(i - 1, tmpList[i].Entity);
                }
            }
        }

        /// <summary>
        /// Rebinds a slot to a house and flags CTA; it uses components on the sprite object itself,
        /// not its parent.
        /// </summary>
        private void updateHouseData(int index, EntityComponent data)
        {
            Component houseSpriteComponent = houseSprites[index];
            houseSpriteComponent.GetComponent<SubscriptionProvider>().Data = data;
            houseSpriteComponent.GetComponent<Animator>().SetBool(CTA, true);
        }
    }
}
