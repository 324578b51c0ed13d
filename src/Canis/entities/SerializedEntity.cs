using System.Collections.Generic;
using Canis.attributes;
using Canis.utils.ids;

namespace Canis.entities
{
	/// <summary>
	/// An entity of a game state, with its attributes and the entities under it.
	/// </summary>
	public class SerializedEntity
	{
		public EntityID EntityID;
		public AccountID OwningPlayerID;
		public string EntityName;
		public ReadOnlyAttributes Attributes;
		public readonly List<SerializedEntity> Children = new List<SerializedEntity>();
	}
}
