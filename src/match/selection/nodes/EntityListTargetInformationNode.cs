/*
 * Lets the player pick entities from a supplied list of valid targets and reports the picks back
 * as a list response. Select and Unselect maintain an ordered list of chosen IDs. IsSelectable
 * gates additions by count limits, the optional selection filter and the valid list. Version rises
 * on each change to that list. The overridden satisfied, hasClearableState, enter, clearState and
 * getResponse hooks expose that list to the base node.
 */
using System;
using System.Collections.Generic;
using Canis.utils;
using Canis.utils.ids;
using solnerex.core;
using solnerex.core.match;
using solnerex.core.match.selection;
using solnerex.core.match.selection.filtering;
using iron.camera;
using cutscenes;
using Networking.selection;
using Networking.selection.targetinformation;
using Networking.selection.targetresponse;
using UnityEngine;

namespace iron.match.selection.nodes {
    public class EntityListTargetInformationNode : TargetInfoNode, ISelectEntities {
        
        private readonly EntityListTargetInformation targetInformation;
        public EntityListTargetInformation TargetInformation => targetInformation;
        protected readonly List<EntityID> previousSelections;
        
        /// <summary>
        /// When OverrideKind is null the kind is taken from parent, so parent must then be
        /// non-null.
        /// </summary>
        public EntityListTargetInformationNode(EntityListTargetInformation targetInformation, bool mayCancel, ISelectionRoot root, ISelectionNode parent, ISelectionNodeFactory factory) : base(factory, targetInformation, mayCancel, root, parent, null, targetInformation.OverrideKind ?? parent.Kind) {
            this.targetInformation = targetInformation;
            previousSelections = new List<EntityID>();
        }

        public ulong Version { get; private set; }

        /// <summary>
        /// Unsatisfied only when the info is both Selected and Forced and too few picks exist. For
        /// example, with MinimumToSelect 2 and three valid targets two picks are needed, but with a
        /// single valid target picking it suffices through the length clause.
        /// </summary>
        protected override bool satisfied => 
            !targetInformation.Selected || 
            !targetInformation.Forced ||
            previousSelections.Count >= targetInformation.MinimumToSelect ||
            previousSelections.Count == targetInformation.ValidTargets.Length;

        protected override bool hasClearableState => previousSelections.Count > 0;
        protected override void enter() {
            IronSelectionFilter selectionFilter = Finder.FindOrThrow<IronSelectionFilter>();
            // Pans only when the filter reports pannable filters and the first filtered entity has
            // a transform.
            if (selectionFilter.HasPannableFilters) {
                Transform pos = Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities.GetEntityTransform(selectionFilter.GetFirstFiltered());
                if (pos != null) {
                    Finder.FindOrThrow<CameraControlProvider>().PanToLocation(pos.position, false);
                }
            }
        }

        protected override void clearState() {
            previousSelections.Clear();
            Version++;
        }

        public virtual void Select(EntityID entityID) {
            // Silently ignored while a cutscene blocks progress.
            if (Finder.FindOrThrow<CutSceneManager>().BlockProgress) {
                return;
            }
            // This check skips the selection filter. An already-picked entity also throws here,
            // because IsSelectable rejects it.
            if (!IsSelectable(entityID)) {
                throw new InvalidOperationException($"EntityID {entityID} is not selectable!");
            }

            if (!previousSelections.Contains(entityID)) {
                previousSelections.Add(entityID);
                Version++;
            }
        }
        
        public void Unselect(EntityID entityID) {
            // Version changes only when the ID was actually in the list.
            if (previousSelections.Remove(entityID)) {
                Version++;
            }
        }

        public bool IsSelectable(EntityID entityID, bool checkFilter = false, bool invokeFailFeedback = false) {
            // A NumberToSelect of -1 disables selection. Once the pick count equals it nothing
            // more is selectable: with 2, a third attempt fails.
            if (targetInformation.NumberToSelect == -1 || targetInformation.NumberToSelect == previousSelections.Count) {
                return false;
            }

            // The filter is consulted only when checkFilter is set and a filter is found.
            if (checkFilter && Finder.TryFind(out ISelectionFilter filter) &&
                !filter.CheckValid(entityID, invokeFailFeedback: invokeFailFeedback)) {
                return false;
            }

            return Array.IndexOf(targetInformation.ValidTargets, entityID) != -1 &&
                   !previousSelections.Contains(entityID);
        }
        
        public bool IsSelected(EntityID entityID) {
            return previousSelections.Contains(entityID);
        }

        public IEnumerable<EntityID> ValidTargets() {
            return targetInformation.ValidTargets;
        }

        public TargetStrength GetTargetStrength(EntityID entityID) {
            // A filter match takes priority. Otherwise the first hint bucket listing the entity
            // decides, in dictionary enumeration order, and DEFAULT is the fallback.
            if (Finder.TryFind(out ISelectionFilter filter) && filter.CheckValid(entityID, true)) {
                return TargetStrength.TYPE_MATCH;
            }
            if (targetInformation.HintTargetMap != null) {
                foreach (var hintTargetMap in targetInformation.HintTargetMap) {
                    if (Array.IndexOf(hintTargetMap.Value, entityID) != -1) {
                        return hintTargetMap.Key;
                    }
                }
            }
            
            return TargetStrength.DEFAULT;
        }
        
        protected override TargetResponse getResponse()
        {
            // Picks are reported in the order they were made.
            return new EntityListTargetResponse(previousSelections);
        }
    }
}
