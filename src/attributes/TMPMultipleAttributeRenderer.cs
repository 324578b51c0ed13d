/*
 * Puts the composed multi-attribute string into a TextMeshPro label.
 */
using TMPro;

namespace iron.attributes
{
	public class TMPMultipleAttributeRenderer : MultipleAttributeRenderer
	{
		[UnityEngine.SerializeField]
		private TMP_Text tmpText;
		
		protected override void updateText(string newText)
		{
			this.tmpText.text = newText;
		}
	}
}
