using IronCanis.match;

namespace IronCanis.networking.messages.effect
{
	/// <summary>
	/// The effect that adds an entry to the game log.
	/// </summary>
	public class GameLogEffectMessage
	{
		public GameLogMessage message;
	}
}
