/*
 * Writes the attribute's formatted text into a uGUI Text component.
 */
using UnityEngine;
using UnityEngine.UI;

namespace iron.attributes
{
	public class TextAttributeRenderer : AttributeRenderer
	{
		[UnityEngine.SerializeField]
		private Text uguiText;
		
		protected override void updateText(string newText)
		{
			this.uguiText.text = newText;
		}
	}
}
