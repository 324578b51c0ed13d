/*
 * Lets UI events choose a custom option on the current selection node, by int or by string. Each
 * overload looks up the SelectionProvider and checks that the current choice is a
 * CustomChoiceRequiredNode that accepts the value. It then selects the value and advances the node
 * when the node reports it may. Every other case only logs an error.
 */
using solnerex.core;
using iron.match.selection;
using iron.match.selection.nodes;
using UnityEngine;

namespace iron.match.ui {
    public class SelectCustomChoiceBehaviour : MonoBehaviour {
        /// <summary>
        /// FindOrThrow makes a missing SelectionProvider throw, while a wrong node type or an
        /// unselectable value only logs.
        /// </summary>
        public void SelectCustomChoice(int choice) {
            if (Finder.FindOrThrow<SelectionProvider>().CurrentChoice is CustomChoiceRequiredNode node) {
                if (node.IsSelectable(choice)) {
                    node.Select(choice);
                    if (node.MayAdvance) {
                        node.Advance();
                    }
                } else {
                    Debug.LogError($"SelectCustomChoiceBehaviour, {choice} is not a valid selection");
                }
            } else {
                Debug.LogError($"SelectCustomChoiceBehaviour, cannot select choice {choice} as the current node is not CustomChoiceRequiredNode");
            }
        }

        public void SelectCustomChoice(string choice) {
            if (Finder.FindOrThrow<SelectionProvider>().CurrentChoice is CustomChoiceRequiredNode node) {
                // This string overload passes true as IsSelectable's second argument.
                // SelectCustomChoiceButton passes false for the same check.
                if (node.IsSelectable(choice, true)) {
                    node.Select(choice);
                    if (node.MayAdvance) {
                        node.Advance();
                    }
                } else {
                    Debug.LogError($"SelectCustomChoiceBehaviour, {choice} is not a valid selection");
                }
            } else {
                Debug.LogError($"SelectCustomChoiceBehaviour, cannot select choice {choice} as the current node is not CustomChoiceRequiredNode");
            }
        }
    }
}
