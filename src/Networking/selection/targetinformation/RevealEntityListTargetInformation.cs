using System.Collections.Generic;
using Canis.attributes;
using Canis.utils.ids;

namespace Networking.selection.targetinformation
{
	/// <summary>
	/// An entity list whose entities' hidden attributes are revealed to the player.
	/// </summary>
	public class RevealEntityListTargetInformation : EntityListTargetInformation
	{
		public Dictionary<EntityID, ReadOnlyAttributes> RevealEntities;
	}
}
