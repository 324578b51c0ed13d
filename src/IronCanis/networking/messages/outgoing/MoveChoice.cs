using System.Collections.Generic;
using Canis.utils.ids;

namespace IronCanis.networking.messages.outgoing
{
	/// <summary>
	/// The units moved and where they go.
	/// </summary>
	public class MoveChoice
	{
		public EntityID destination;
		public List<EntityID> unitsToMove;
	}
}
