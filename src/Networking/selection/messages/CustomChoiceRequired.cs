using System.Collections.Generic;
using Canis.utils.ids;
using Canis.utils.localization;

namespace Networking.selection.messages
{
	/// <summary>
	/// Pick one of the named choices, about SourceEntity.
	/// </summary>
	public class CustomChoiceRequired : SelectionMessage
	{
		public string Kind;
		public EntityID SourceEntity;
		public List<LocalizableText> Choices = new List<LocalizableText>();
	}
}
