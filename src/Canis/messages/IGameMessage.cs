using Canis.utils.ids;

namespace Canis.messages
{
	/// <summary>
	/// A message that belongs to one game.
	/// </summary>
	public interface IGameMessage
	{
		GameID GameID { get; }
	}
}
