/*
 * Turns incoming selection messages into a tree of selection nodes and tracks the offer the player
 * is currently answering. BeginOffer builds a root through the message switch, hooks its choice
 * and send events, enters it and reads its current choice. EndOffer unhooks the root and clears
 * hint state, and it also runs when the root reports its selection sent. Version counters rise on
 * changes so polling callers can notice them.
 */
using System;
using System.Collections.Generic;
using solnerex.core;
using solnerex.core.match.selection;
using solnerex.core.session;
using iron.match.selection.hinting;
using iron.match.selection.nodes;
using IronCanis.match.targetInformation;
using IronCanis.networking.messages;
using Networking.selection.messages;
using Networking.selection.targetinformation;
using UnityEngine;

namespace iron.match.selection {
    public class SelectionProvider : MonoBehaviour, ISelectionNodeFactory {
        
        #region ISelectionNodeFactory
    
        public ISelectionRoot CurrentOffer { get; private set; }
        public ISelectionNode CurrentChoice { get; private set; }
        
        /// <summary>
        /// When a live offer is replaced, BeginOffer and EndOffer each bump this, so it moves by
        /// two; compare it for change and don't count steps.
        /// </summary>
        public ulong OfferVersion { get; private set; }
        public ulong ChoiceVersion { get; private set; }

        /// <summary>
        /// Per-offer scratch data keyed by arbitrary objects; BeginOffer empties it but EndOffer
        /// does not.
        /// </summary>
        readonly Dictionary<object, object> metadataLookup = new Dictionary<object, object>();

        public void BeginOffer(SelectionMessage message) {
            Debug.Log($"SelectionProvider.BeginOffer for {message}");

            OfferVersion++;
            // Ending first unhooks the previous root so it can no longer change CurrentChoice or
            // end the new offer.
            EndOffer();
            metadataLookup.Clear();
            CurrentOffer = GetSelection(message);

            if (CurrentOffer != null) {
                CurrentOffer.OnChoiceEntered += newChoice;
                CurrentOffer.OnSelectionSent += EndOffer;

                CurrentOffer.Enter(false);

                // Read only after Enter, so it reflects wherever entering left the root.
                CurrentChoice = CurrentOffer.Current;
            } else {
                Debug.LogError("No SelectionNode returned for " + message.GetType().FullName, this);
            }
        }

        /// <summary>
        /// Also the OnSelectionSent handler, so it copes with no offer and then only clears
        /// references and hints; FindOrThrow throws if no GestureHintManager exists.
        /// </summary>
        public void EndOffer() {
            if (CurrentOffer != null) {
                ChoiceVersion++;
                OfferVersion++;
                
                CurrentOffer.OnChoiceEntered -= newChoice;
                CurrentOffer.OnSelectionSent -= EndOffer;
            }

            CurrentOffer = null;
            CurrentChoice = null;
            solnerex.core.Finder.FindOrThrow<GestureHintManager>().ClearSelection();
        }
        
        /// <summary>
        /// Drops the references only, leaving counters, handlers and gesture hints untouched.
        /// </summary>
        public void Reset() {
            CurrentOffer = null;
            CurrentChoice = null;
        }

        /// <summary>
        /// Bumping ChoiceVersion lets observers see a new choice under the same root.
        /// </summary>
        private void newChoice(ISelectionNode selectionNode) {
            ChoiceVersion++;
            CurrentChoice = selectionNode;
            solnerex.core.Finder.FindOrThrow<GestureHintManager>().ClearSelection();
        }

        public ISelectionRoot GetSelection(SelectionMessage message) {
            switch (message) {
                case SelectionWithTargetsRequired swt:
                    return new SelectionWithTargetsRequiredNode(swt, this);
                case CustomChoiceRequired ccr:
                    return new CustomChoiceRequiredNode(ccr, this);
                case IntChoiceRequired icr:
                    return new IntChoiceRequiredNode(icr, this);
                case ReorderTargetsRequired reorder:
                    return new ReorderTargetsRequiredNode(reorder, this);
                case MoveSelectionRequired move:
                    return new MoveSelectionRequiredNode(move, this);
                default:
                    throw new InvalidOperationException($"Unhandled selection type {message.GetType().FullName}");
            }
        }

        /// <summary>
        /// IronCombatTargetInformation is itself an EntityListTargetInformation, since its node
        /// hands it to that base, so the specific cases must stay above the list case. Other kinds
        /// yield null.
        /// </summary>
        public TargetInfoNode GetSelection(TargetInformation info, bool mayCancel, ISelectionRoot root,
            ISelectionNode parent, IEnumerable<TargetInformation> susequent) {
            switch (info) {
                case RevealEntityListTargetInformation grid:
                    return new RevealEntityListTargetInformationNode(grid, mayCancel, root, parent, this);
                case IronCombatTargetInformation combat:
                    return new IronCombatTargetInformationNode(combat, mayCancel, root, parent, this);
                case EntityListTargetInformation list:
                    return new EntityListTargetInformationNode(list, mayCancel, root, parent, this);
                default:
                    return null;
            }
        }

        public void StoreMetadata(object key, object metadata) {
            // Overwrites any earlier value for the same key.
            metadataLookup[key] = metadata;
        }

        public bool TryGetMetadata(object key, out object metadata) {
            return metadataLookup.TryGetValue(key, out metadata);
        }
        
        #endregion

        public ISessionWriter SessionWriter => Finder.FindOrThrow<IronBaseMatch>();
    }
}
