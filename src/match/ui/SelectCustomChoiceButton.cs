/*
 * A button tied to one serialized custom-choice action string. Every frame, its interactable state
 * follows whether the current selection node is a CustomChoiceRequiredNode that accepts that
 * action. Clicking selects the action and advances the node when the node allows it.
 */
using solnerex.core;
using solnerex.core.match.selection;
using iron.match.selection;
using iron.match.selection.nodes;
using UnityEngine;
using UnityEngine.UI;

namespace iron.match.ui {
    public class SelectCustomChoiceButton : MonoBehaviour {
        [SerializeField] private Button button;
        [SerializeField] private string customChoiceAction;

        private SelectionProvider selectionProvider;

        private void Start() {
            Finder.TryFind(out selectionProvider);
        }

        private void Update() {
            // A current choice that is null or is not a CustomChoiceRequiredNode turns the ?.
            // chain into null, and ?? maps that to false, which disables the button.
            button.interactable = (selectionProvider.CurrentChoice as CustomChoiceRequiredNode)?.IsSelectable(customChoiceAction, false) ?? false;
        }

        public void Event_SelectChoice() {
            if (selectionProvider.CurrentChoice is CustomChoiceRequiredNode node) {
                // This is the same check with the same false flag that Update uses, so a click is
                // accepted only when the button would be enabled.
                if (node.IsSelectable(customChoiceAction, false)) {
                    node.Select(customChoiceAction);
                    if (node.MayAdvance) {
                        node.Advance();
                    }
                } else {
                    Debug.LogError($"SelectCustomChoiceBehaviour, {customChoiceAction} is not a valid selection");
                }
            } else {
                Debug.LogError($"SelectCustomChoiceBehaviour, cannot select choice {customChoiceAction} as the current node is not CustomChoiceRequiredNode");
            }
        }
    }
}
