using System.Collections.Generic;
using Canis.utils.ids;

namespace Networking.selection.targetresponse
{
	/// <summary>
	/// The entities picked, in the order they were picked.
	/// </summary>
	public class EntityListTargetResponse : TargetResponse
	{
		public readonly List<EntityID> Selections;

		public EntityListTargetResponse(IEnumerable<EntityID> selections)
		{
			Selections = new List<EntityID>(selections);
		}
	}
}
