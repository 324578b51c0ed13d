using System.Collections.Generic;
using Canis.attributes;
using Canis.utils.ids;
using solnerex.core.match;

namespace Canis.entities
{
	/// <summary>
	/// The entity tree of a game on the client, kept in step with the messages of the game: its root
	/// is the Playmat; entities are added under a parent, introduced with their name and attributes,
	/// moved, modified and removed.
	/// </summary>
	public abstract class Entities
	{
		private readonly Dictionary<EntityID, EntityComponent> entities = new Dictionary<EntityID, EntityComponent>();

		public EntityComponent Playmat { get; private set; }

		public IReadOnlyDictionary<EntityID, EntityComponent> All => entities;

		/// <summary>
		/// The entity with that id; throws when there is none.
		/// </summary>
		public EntityComponent this[EntityID id] => entities[id];

		/// <summary>
		/// Adds and introduces the serialized entity and all under it, parents first.
		/// </summary>
		protected void initialize(SerializedEntity entity)
		{
			initialize(entity, null);
		}

		private void initialize(SerializedEntity entity, EntityID parentID)
		{
			Add(entity.EntityID, entity.OwningPlayerID, parentID);
			Introduce(entity.EntityID, entity.EntityName, entity.Attributes ?? new MutableAttributes());
			foreach (SerializedEntity child in entity.Children)
			{
				initialize(child, entity.EntityID);
			}
		}

		/// <summary>
		/// A new entity under the parent (at that place among its children, or last); the first entity added
		/// without a parent is the Playmat.
		/// </summary>
		public void Add(EntityID id, AccountID owningPlayerID, EntityID parentID, int? positionInParent = null)
		{
			EntityComponent parent = parentID != null && entities.TryGetValue(parentID, out EntityComponent found) ? found : null;
			EntityComponent entity = createEntity(id, owningPlayerID, parent);
			entities.Add(id, entity);
			if (parent != null)
			{
				parent.AddChild(entity, positionInParent);
			}
			else if (Playmat == null)
			{
				Playmat = entity;
			}
			add(entity);
		}

		public void Introduce(EntityID id, string name, ReadOnlyAttributes attributes)
		{
			EntityComponent entity = entities[id];
			entity.EntityName = name;
			introduce(entity, attributes);
		}

		/// <summary>
		/// Removes the entity and every entity under it.
		/// </summary>
		public void Remove(EntityID id)
		{
			EntityComponent entity = entities[id];
			entity.RemoveFromParent();
			forget(entity);
		}

		private void forget(EntityComponent entity)
		{
			entities.Remove(entity.EntityID);
			foreach (EntityComponent child in entity.Children)
			{
				forget(child);
			}
		}

		public void ModifyAttribute(EntityID id, IAttribute attribute)
		{
			entities[id].SetAttribute(attribute);
		}

		protected abstract EntityComponent createEntity(EntityID id, AccountID owningPlayerID, EntityComponent parent);

		protected virtual void add(EntityComponent entity)
		{
		}

		protected virtual void introduce(EntityComponent entity, ReadOnlyAttributes attributes)
		{
			entity.Introduce(entity.EntityName, attributes);
		}
	}
}
