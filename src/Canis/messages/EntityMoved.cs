using Canis.utils.ids;

namespace Canis.messages
{
	/// <summary>
	/// An entity moved under another parent.
	/// </summary>
	public class EntityMoved : GameMessage
	{
		public EntityID EntityID;
		public EntityID DestinationID;
	}
}
