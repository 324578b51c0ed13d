/*
 * When enabled, shows its gesture as a selection-driven hint if the filter accepts the current
 * choice's int for customChoiceKey.
 */
using iron.match.selection.nodes;
using solnerex.core;
using solnerex.core.match.selection.filtering;

namespace iron.match.selection.hinting {
	public class CustomChoiceIntGesturable : Gesturable {
		[UnityEngine.SerializeField]
		string customChoiceKey;

		void OnEnable() {
			// The cast throws unless the current choice is a CustomChoiceRequiredNode.
			var choice = (CustomChoiceRequiredNode)Finder.FindOrThrow<SelectionProvider>().CurrentChoice;

			if (Finder.FindOrThrow<IronSelectionFilter>().CheckValid(choice.GetSelectionInt(customChoiceKey), true)) {
				Finder.FindOrThrow<GestureHintManager>().ShowGesture(this, true);
			}
		}
	}
}
