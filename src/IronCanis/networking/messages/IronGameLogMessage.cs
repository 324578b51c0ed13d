using IronCanis.match;

namespace IronCanis.networking.messages
{
	/// <summary>
	/// A game log entry the client sends to the rules engine.
	/// </summary>
	public class IronGameLogMessage
	{
		public GameLogMessage message;
	}
}
