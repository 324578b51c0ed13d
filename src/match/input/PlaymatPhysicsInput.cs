/*
 * Receives pointer clicks and drags on the playmat and turns them into selection actions. An
 * installed input interceptor takes a click first. Otherwise, during the activation subphase of
 * the operations action phase, a click on one of the local player's units in an area holding a
 * Rally order only raises a wait prompt. Other clicks are matched against the current choice node
 * from SelectionProvider to select, unselect, cache or advance, and a click that selected nothing
 * may cancel the current offer. Drags are tracked for one pointer id at a time and forwarded to
 * the IDraggableObject under the press or to the playmat.
 */
using IronCanis.data.unit;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using IronCanis.data.command;
using solnerex.core.match.selection;
using Canis.utils.ids;
using Canis;
using Canis.attributes;
using solnerex.core;
using solnerex.core.match;
using solnerex.core.commands;
using gamelib.match.commands;
using solnerex.core.match.selection.filtering;
using iron.match.entities;
using solnerex.core.draw.render;
using iron.input;
using TMPro;
using IronCanis.parser;
using System;
using solnerex.core.match.state;
using iron.match.state;
using IronCanis.data;
using iron.util;
using IronCanis.data.attributes;
using solnerex.core.match.state.action;
using iron.match.selection;
using iron.match.selection.nodes;

namespace iron.match.input
{
    public class PlaymatPhysicsInput : MonoBehaviour, IPointerClickHandler, IEventSystemHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// This camera is passed to StartDrag, while the click path uses the event's
        /// pressEventCamera.
        /// </summary>
        [SerializeField] private Camera targetCamera = null;
        /// <summary>
        /// Only drag events from this pointer are forwarded, so a second pointer cannot move the
        /// current drag.
        /// </summary>
        private int currentDragPointerId;
        /// <summary>
        /// This is non-null while a drag is active, and OnBeginDrag ignores new drags until
        /// OnEndDrag clears it.
        /// </summary>
        private IDraggableObject currentDrag;
        private EntityComponent localPlayer;
        private IAttribute<int?> subPhaseAttribute;
        private IAttribute<int?> phaseAttribute;

        public IInputInterceptor InputInterceptor { get; set; }

        private void Start()
        {
            IronBaseMatch match = Finder.FindOrThrow<IronBaseMatch>();
            localPlayer = match.GetLocalPlayerEntity();
            // The attribute objects are cached once here, and each click reads their current
            // Value.
            subPhaseAttribute = match.MatchData.AnimationEntities.Playmat.GetAttribute(IronAttributes.ActionSubPhase);
            phaseAttribute = match.MatchData.AnimationEntities.Playmat.GetAttribute(IronAttributes.Phase);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // This is the interface entry point; the provider is resolved from the pressed object.
            OnPointerClick(eventData, null);
        }

        public void OnPointerClick(PointerEventData eventData, SubscriptionProvider overrideProvider)
        {
            // A click raised at the end of a drag has dragging set, so a drag never selects.
            if (!eventData.dragging)
            {
                IronSelectionFilter selectionFilter = Finder.FindOrThrow<IronSelectionFilter>();
                // This starts true only when no filtered selection is pending. Branches that
                // consume the click set it to false, and if it is still true at the end, the click
                // may cancel the current offer.
                bool performSelect = !selectionFilter.HasFilteredSelections && !selectionFilter.HasMultiFilteredSelections;
                // overrideProvider lets a caller route a click to a provider other than the one
                // above the pressed object.
                var provider = overrideProvider ?? eventData.rawPointerPress.GetComponentInParent<SubscriptionProvider>();

                // An active interceptor takes every non-drag click and skips all of the selection
                // logic below.
                if (InputInterceptor != null)
                {
                    var targetEntity = provider.Data.TryGetOne<EntityComponent>();
                    InputInterceptor.ProcessInput(targetEntity);
                    return;
                }

                if (phaseAttribute.Value == (int) TurnCycle.ActionPhase_Operations_Main &&
                    subPhaseAttribute.Value == (int) OperationsTurnSubPhase.Activation)
                {
                    EntityComponent clickedEntity;
                    if (provider.Data.TryGetOne(out clickedEntity))
                    {
                        if (isUnitType(clickedEntity) && clickedEntity.OwningPlayerID == localPlayer.OwningPlayerID)
                        {
                            // The area is searched among the children of the unit's parent, as a
                            // sibling of the clicked unit.
                            EntityComponent areaEntity = clickedEntity.Parent.GetChildByIronType(IronTypes.Area);
                            if (areaEntity != null &&
                                areaEntity.GetAttribute<List<OrderTypes>>(IronAttributes.OrderType).Value
                                    .Contains(OrderTypes.Rally))
                            {
                                // Returning here consumes the click, so no selection or cancel
                                // follows.
                                CommandUtil.Execute(
                                    new ShowOkPrompt("prompts.units.waitForAction", false));
                                return;
                            }
                        }
                    }
                }

                var currentChoice = Finder.FindOrThrow<SelectionProvider>();

                // With no current choice, the click has no further effect.
                if (currentChoice.CurrentChoice != null)
                {
                    EntityComponent clickedEntity;
                    if (provider.Data.TryGetOne(out clickedEntity))
                    {
                        ISelectEntities selectable = currentChoice.CurrentChoice as ISelectEntities;
                        ISelectionNode parent = currentChoice.CurrentChoice.Parent;
                        if (parent != null)
                        {
                            // When the choice sits under a move node, clicks toggle that node's
                            // selection directly instead of the child's.
                            if (parent is MoveSelectionRequiredNode moveParent)
                            {
                                if (moveParent.IsSelected(clickedEntity.EntityID))
                                {
                                    var filter = Finder.TryFind<IronSelectionFilter>();
                                    // While a multi-filtered selection is active, the entity stays
                                    // selected, but the empty check below still runs.
                                    if (filter == null || !filter.HasMultiFilteredSelections)
                                    {
                                        moveParent.Unselect(clickedEntity.EntityID);
                                    }

                                    // Unselecting the last entity cancels the whole current offer.
                                    if (moveParent.IsEmpty())
                                    {
                                        currentChoice.CurrentOffer.Cancel();
                                    }

                                    performSelect = false;
                                    return;
                                }
                                else if (moveParent.IsSelectable(clickedEntity.EntityID))
                                {
                                    moveParent.Select(clickedEntity.EntityID);
                                    return;
                                }
                            }
                        }

                        // Clicking an entity that is already selected unselects it.
                        if (selectable != null && selectable.IsSelected(clickedEntity.EntityID))
                        {
                            selectable.Unselect(clickedEntity.EntityID);
                            performSelect = false;
                        }
                        else if (selectable != null && selectable.IsSelectable(clickedEntity.EntityID))
                        {
                            selectable.Select(clickedEntity.EntityID);
                            performSelect = false;
                            if (eventData.pressEventCamera != null)
                            {
                                // Projects the click onto the y = 0 ground plane. For example, a
                                // ray from (0,10,0) pointing straight down hits at distance 10 and
                                // stores (0,0,0). A ray parallel to the plane or pointing away
                                // from it stores nothing.
                                Ray worldRay = eventData.pressEventCamera.ScreenPointToRay(eventData.position);
                                Plane plane = new Plane(Vector3.up, new Vector3(0, 0, 0));
                                float distance;
                                if (plane.Raycast(worldRay, out distance))
                                {
                                    currentChoice.StoreMetadata("SelectionInputPoint", worldRay.GetPoint(distance));
                                }
                            }


                            // For AssignOrders, clicking an area caches its parent's ID, not the
                            // area's own.
                            if (currentChoice.CurrentChoice is SelectionWithTargetsRequiredNode selectionNode &&
                                selectionNode.Kind == "AssignOrders")
                            {
                                if (clickedEntity.GetAttribute<IronTypes?>(IronAttributes.IronType).Value ==
                                    IronTypes.Area)
                                {
                                    SelectionMessageCommand.CacheSelection(
                                        new List<EntityID> { clickedEntity.Parent.EntityID });
                                }
                            }

                            // An OptionalMultiSelect choice is not advanced by a click, so more
                            // picks can follow.
                            if (selectable.MayAdvance && selectable.Kind != "OptionalMultiSelect")
                            {
                                selectable.Root.Advance();
                            }

                            // CurrentChoice is read again here, after any Advance above, so this
                            // can match the node that the advance moved to.
                            if (currentChoice.CurrentChoice is EntityListTargetInformationNode entityresolutionNode &&
                                entityresolutionNode.Kind == "MarchResolutionAutopick")
                            {
                                entityresolutionNode.Select(clickedEntity.EntityID);
                                entityresolutionNode.Root.Advance();
                            }
                        }
                        else if (selectable != null && selectable.IsSelectable(clickedEntity.Parent?.EntityID))
                        {
                            // The nullable is unwrapped directly, so the clicked entity must carry
                            // an IronType here.
                            IronTypes ironType =
                                clickedEntity.GetAttribute<IronTypes?>(IronAttributes.IronType).Value.Value;
                            if (ironType == IronTypes.Unit
                                || ironType == IronTypes.HandsOfTheKing
                                || ironType == IronTypes.Garrison
                                || ironType == IronTypes.ForeignSupport)
                            {
                                // For unit-like entities, the clicked unit's own ID is cached even
                                // though its parent is the one selected.
                                SelectionMessageCommand.CacheSelection(
                                    new List<EntityID> { clickedEntity.EntityID });
                            }

                            if (clickedEntity.Parent != null)
                            {
                                selectable.Select(clickedEntity.Parent.EntityID);
                                performSelect = false;
                            }

                            if (selectable.MayAdvance)
                            {
                                selectable.Root.Advance();
                            }
                        }
                        else if (currentChoice.CurrentChoice is CustomChoiceRequiredNode customchoiceRequiredNode && currentChoice.CurrentChoice.Kind == "Muster")
                        {
                            // Muster choices use the string form of the entity ID as the choice
                            // key.
                            string choiceKey = clickedEntity.EntityID.ToString();
                            if(customchoiceRequiredNode.IsSelectable(choiceKey))
                            {
                                customchoiceRequiredNode.Select(choiceKey);
                                performSelect = false;
                                if (customchoiceRequiredNode.MayAdvance)
                                {
                                    customchoiceRequiredNode.Root.Advance();
                                }
                            }
                        }
                        else if (currentChoice.CurrentChoice is RevealEntityListTargetInformationNode targetResolutionNode && targetResolutionNode.Kind == "AssignOrders")
                        {
                            // This branch only caches the click and selects nothing, so
                            // performSelect stays true and the cancel check below can still run.
                            IronTypes? ironType = clickedEntity.GetAttribute<IronTypes?>(IronAttributes.IronType).Value;
                            if(ironType != null && (ironType == IronTypes.CapitalUnit || ironType == IronTypes.Land || ironType == IronTypes.Sea))
                            {
                                SelectionMessageCommand.CacheSelection(new List<EntityID> { clickedEntity.EntityID });                                    
                            }
                        }
                    }

                    // A click that selected nothing cancels the offer only if the choice is
                    // cancellable and is either a nested choice, not the offer itself, or a Muster
                    // choice.
                    if (performSelect && currentChoice.CurrentChoice.MayCancel)
                    {
                        if (currentChoice.CurrentChoice != currentChoice.CurrentOffer ||
                            (currentChoice.CurrentChoice is CustomChoiceRequiredNode && currentChoice.CurrentChoice.Kind == "Muster"))                        {
                            if (currentChoice.CurrentChoice.Parent == currentChoice.CurrentOffer)
                            {
                                // A direct child of an offer flagged IgnoreFirst keeps the offer
                                // open on this click.
                                if (currentChoice.CurrentOffer is IIgnoreFirst ignoreFirst && ignoreFirst.IgnoreFirst)
                                {
                                    return;
                                }
                            }

                            currentChoice.CurrentOffer.Cancel();
                        }
                    }
                }
            }
        }

        public void SetPlaymatDrag(PointerEventData eventData)
        {
            // Unlike OnBeginDrag, this replaces any current drag and does not call StartDrag.
            currentDrag = Finder.FindOrThrow<PlaymatEntity>();
            currentDragPointerId = eventData.pointerId;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (currentDrag == null)
            {
                // An IDraggableObject must exist above the pressed object. The drag is tracked
                // only if StartDrag accepts it.
                IDraggableObject providerTransform = eventData.rawPointerPress.GetComponentInParent<IDraggableObject>();
                if (providerTransform.StartDrag(targetCamera, eventData))
                {
                    currentDrag = providerTransform;
                    currentDragPointerId = eventData.pointerId;
                }
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (eventData.pointerId == currentDragPointerId)
            {
                currentDrag?.UpdateDrag(eventData);
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.pointerId == currentDragPointerId)
            {
                currentDrag?.StopDrag(eventData);
                // Clearing the drag lets the next OnBeginDrag start a new one.
                currentDrag = null;
            }
        }

        /// <summary>
        /// Returns true for the four unit-like types; a null IronType value gives false.
        /// </summary>
        private bool isUnitType(EntityComponent entityComponent)
        {
            return entityComponent.GetAttribute<IronTypes?>(IronAttributes.IronType).Value == IronTypes.Unit
                   || entityComponent.GetAttribute<IronTypes?>(IronAttributes.IronType).Value == IronTypes.HandsOfTheKing
                   || entityComponent.GetAttribute<IronTypes?>(IronAttributes.IronType).Value ==
                   IronTypes.Garrison || entityComponent.GetAttribute<IronTypes?>(IronAttributes.IronType).Value ==
                   IronTypes.ForeignSupport;
        }
    }
}
