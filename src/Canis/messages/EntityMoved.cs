using Canis.utils.ids;

namespace Canis.messages
{
	/// <summary>
	/// An entity moved under another parent, to that place among its children (none: last).
	/// </summary>
	public class EntityMoved : GameMessage
	{
		public EntityID EntityID;
		public EntityID DestinationID;
		public int? PositionInParent;
	}
}
