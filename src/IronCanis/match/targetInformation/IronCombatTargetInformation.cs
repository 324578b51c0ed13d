using System.Collections.Generic;
using Canis.utils.ids;
using Networking.selection.targetinformation;

namespace IronCanis.match.targetInformation
{
	/// <summary>
	/// A destination list where each destination that starts a combat carries its combat preview.
	/// </summary>
	public class IronCombatTargetInformation : EntityListTargetInformation
	{
		public Dictionary<EntityID, VisualCombatInfo> combatMap = new Dictionary<EntityID, VisualCombatInfo>();
	}
}
