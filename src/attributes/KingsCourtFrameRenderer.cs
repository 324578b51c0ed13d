/*
 * Picks one of four frame sprites from the attribute value and ignores the formatted text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace iron.attributes
{
	public class KingsCourtFrameRenderer : AttributeRenderer
	{
		[UnityEngine.SerializeField]
		private Sprite[] frameSprites;
		[UnityEngine.SerializeField]
		private Image frame;
		
		protected override void updateText(string newText)
		{
			// Value 1 maps to sprite 0 and value 4 to sprite 3. Values of 0 or below clamp to 0,
			// and values above 4 clamp to 3.
			var index = UnityEngine.Mathf.Clamp((int) Attribute.Value - 1, 0, 3);
			this.frame.sprite = frameSprites[index];
		}
	}
}
