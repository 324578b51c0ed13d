using Canis.utils.ids;

namespace Canis.entities
{
	/// <summary>
	/// An entity of the rules engine named by its id.
	/// </summary>
	public class Entity
	{
		public readonly EntityID EntityID;

		public Entity(EntityID entityID)
		{
			EntityID = entityID;
		}
	}
}
