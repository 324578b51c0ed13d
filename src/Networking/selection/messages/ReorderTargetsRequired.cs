using System.Collections.Generic;
using Canis.utils.ids;

namespace Networking.selection.messages
{
	/// <summary>
	/// Put the targets in order; targetList holds the groups of entities to be ordered.
	/// </summary>
	public class ReorderTargetsRequired : SelectionMessage
	{
		public List<List<EntityID>> targetList = new List<List<EntityID>>();
	}
}
