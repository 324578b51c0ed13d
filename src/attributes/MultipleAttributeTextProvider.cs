/*
 * Stores the composed multi-attribute string in LocalizedText for other code to read, instead of
 * drawing it.
 */
namespace iron.attributes
{
	public class MultipleAttributeTextProvider : MultipleAttributeRenderer
	{
		public string LocalizedText => localizedText;

		private string localizedText;
		protected override void updateText(string newText)
		{
			localizedText = newText;
		}
	}
}
