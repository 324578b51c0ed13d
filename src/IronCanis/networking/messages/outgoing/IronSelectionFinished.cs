using Canis.messages;

namespace IronCanis.networking.messages.outgoing
{
	/// <summary>
	/// The rules engine closed the selection with this counter.
	/// </summary>
	public class IronSelectionFinished : GameMessage
	{
		public int Counter;
	}
}
