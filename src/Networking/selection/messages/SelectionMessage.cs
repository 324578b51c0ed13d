using Canis.attributes;
using Canis.messages;
using Canis.utils.localization;

namespace Networking.selection.messages
{
	/// <summary>
	/// The rules engine asks the player for a choice. Counter numbers the request; the response
	/// carries it back.
	/// </summary>
	public abstract class SelectionMessage : GameMessage
	{
		public int Counter;
		public string TargetType;
		public bool Forced;
		public LocalizableTextVariables Prompt;
		public ReadOnlyAttributes Attributes;
	}
}
