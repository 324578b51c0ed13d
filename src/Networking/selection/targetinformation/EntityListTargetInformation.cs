using System.Collections.Generic;
using Canis.utils.ids;

namespace Networking.selection.targetinformation
{
	/// <summary>
	/// Pick entities from ValidTargets: at least MinimumToSelect when forced, at most NumberToSelect
	/// (-1: none). HintTargetMap groups targets by how they are hinted.
	/// </summary>
	public class EntityListTargetInformation : TargetInformation
	{
		public EntityID[] ValidTargets = new EntityID[0];
		public int MinimumToSelect;
		public int NumberToSelect;
		public string OverrideKind;
		public Dictionary<TargetStrength, EntityID[]> HintTargetMap;
	}
}
