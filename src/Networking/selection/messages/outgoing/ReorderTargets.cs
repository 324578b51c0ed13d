using System.Collections.Generic;
using Canis.utils.ids;

namespace Networking.selection.messages.outgoing
{
	/// <summary>
	/// The targets in the order the player put them, and the entity the order was given for.
	/// </summary>
	public class ReorderTargets : SelectionResponse
	{
		public readonly EntityID Source;
		public readonly List<EntityID> Order;

		public ReorderTargets(ReorderTargetsRequired message, EntityID source, IEnumerable<EntityID> order) : base(message)
		{
			Source = source;
			Order = new List<EntityID>(order);
		}
	}
}
