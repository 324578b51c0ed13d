using Canis.messages;

namespace Canis.messages.sequence
{
	/// <summary>
	/// Carries one message of a game's message stream.
	/// </summary>
	public class SequenceMessage : GameMessage
	{
		public IGameMessage Msg;
	}
}
