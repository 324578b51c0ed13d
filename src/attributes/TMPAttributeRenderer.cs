/*
 * Writes attribute text to a TextMeshPro label, passing it through the optional modifier first.
 */
using System;
using solnerex.core.data.composition;
using gamelib.ui.attributes;
using Canis.attributes;
using Canis.utils.localization;
using TMPro;
using UnityEngine;

namespace iron.attributes
{
	public class TMPAttributeRenderer : AttributeRenderer
	{
		[UnityEngine.SerializeField]
		private TMP_Text tmpText;
		[UnityEngine.SerializeField]
		private TMPAttributeModifier modifier;

		protected override void updateText(string newText)
		{
			if (modifier != null)
			{
				tmpText.text = modifier.Modify(newText);
			}
			else
			{
				tmpText.text = newText;
			}
		}

		/// <summary>
		/// Adding the modifier's Version makes a change on the modifier side, such as a new max
		/// count, redraw the text even when the attribute is unchanged.
		/// </summary>
		protected override ulong version => base.version + (modifier?.Version ?? 0);
	}
}
