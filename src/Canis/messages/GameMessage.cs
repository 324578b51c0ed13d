using Canis.json.events;
using Canis.utils.ids;

namespace Canis.messages
{
	/// <summary>
	/// Base of the messages of one game.
	/// </summary>
	public abstract class GameMessage : NetworkMessageEvent, IGameMessage
	{
		public GameID GameID { get; set; }
	}
}
