using Canis.utils.ids;

namespace IronCanis.networking.messages.effect
{
	/// <summary>
	/// The match is won.
	/// </summary>
	public class GameOverEffect
	{
		public AccountID winner;
	}
}
