/*
 * Pairs a button's label, localized by the renderer, with the action run on selection.
 */
using System;

namespace iron.prompt.data
{
	public class PromptButton {
		public readonly string ButtonText;
		
		public readonly Action OnSelected;

		public PromptButton(string buttonText, Action onSelected)
		{
			ButtonText = buttonText;
			OnSelected = onSelected;
		}
	}
}
