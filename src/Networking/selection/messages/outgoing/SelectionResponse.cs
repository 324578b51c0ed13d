using Canis.messages;

namespace Networking.selection.messages.outgoing
{
	/// <summary>
	/// The client's answer to a selection message, carrying back its game and counter.
	/// </summary>
	public abstract class SelectionResponse : GameMessage
	{
		public int Counter;

		protected SelectionResponse(SelectionMessage message)
		{
			GameID = message.GameID;
			Counter = message.Counter;
		}
	}
}
