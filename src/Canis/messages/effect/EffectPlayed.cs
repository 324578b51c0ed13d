namespace Canis.messages.effect
{
	/// <summary>
	/// An effect (a message of the game's own kinds) to be played by the client.
	/// </summary>
	public class EffectPlayed : GameMessage
	{
		public object EffectMessage;
	}
}
