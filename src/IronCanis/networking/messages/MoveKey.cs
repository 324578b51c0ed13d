using System.Collections.Generic;
using Canis.utils.ids;
using Networking.selection.targetinformation;

namespace IronCanis.networking.messages
{
	/// <summary>
	/// A set of units that may move together, and where they may go.
	/// </summary>
	public class MoveKey
	{
		public List<EntityID> entityIds = new List<EntityID>();
		public EntityListTargetInformation targetInfo;
	}
}
