using System.Collections.Generic;
using Canis.utils.ids;
using Networking.selection.targetinformation;

namespace Networking.selection.messages
{
	/// <summary>
	/// Pick one of the entities of TargetMap, then answer that entity's target informations.
	/// TargetPreferences rates entities by the engine's preference (above 0 is preferred).
	/// </summary>
	public class SelectionWithTargetsRequired : SelectionMessage
	{
		public Dictionary<EntityID, TargetInformation[]> TargetMap = new Dictionary<EntityID, TargetInformation[]>();
		public bool IgnoreFirst;
		public (EntityID, int)[] TargetPreferences;
	}
}
