using Canis.utils.ids;

namespace Canis.messages
{
	/// <summary>
	/// A new entity, owned by a player, under a parent entity.
	/// </summary>
	public class EntityAdded : GameMessage
	{
		public EntityID EntityID;
		public AccountID OwningPlayerID;
		public EntityID ParentEntityID;
	}
}
