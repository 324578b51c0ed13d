/*
 * Shows visibilityObject only while the Kind of the current selection node equals the serialized
 * selectionKind. Update compares the current choice with the cached node reference, so the Kind
 * check and SetActive run only when the choice changes. A null choice counts as no match and hides
 * the object.
 */
using solnerex.core;
using solnerex.core.match.selection;
using iron.match.selection;
using UnityEngine;

namespace iron.match.ui {
    public class SelectionKindVisibility : MonoBehaviour {
        [SerializeField] private string selectionKind;
        [SerializeField] private GameObject visibilityObject;
        
        private SelectionProvider selectionProvider;
        private ISelectionNode cachedNode;

        private void Start() {
            selectionProvider = Finder.FindOrThrow<SelectionProvider>();
        }

        private void Update() {
            if (cachedNode != selectionProvider.CurrentChoice) {
                cachedNode = selectionProvider.CurrentChoice;
                if (visibilityObject.activeSelf != (cachedNode?.Kind == selectionKind)) {
                    visibilityObject.SetActive(cachedNode?.Kind == selectionKind);
                }
            }
        }
    }
}
