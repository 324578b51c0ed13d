using Canis.utils.ids;

namespace Canis.messages
{
	/// <summary>
	/// An entity (and what it holds) left the game.
	/// </summary>
	public class EntityDestroyed : GameMessage
	{
		public EntityID EntityID;
	}
}
