using Canis.attributes;
using Canis.utils.ids;
using Canis.utils.localization;
using solnerex.core.data.composition;

namespace solnerex.core.match
{
	/// <summary>
	/// A game entity: a unit, an area, a card or a player. It sits in a tree (Parent, Children) and
	/// holds typed attributes; its Version goes up when its attributes or its children change.
	/// </summary>
	public class EntityComponent : AttributeDataComponent
	{
		public EntityComponent(EntityID entityID, AccountID owningPlayerID, MutableAttributes attributes) : base(attributes)
		{
			EntityID = entityID;
			OwningPlayerID = owningPlayerID;
		}

		public EntityID EntityID { get; }

		public AccountID OwningPlayerID { get; }

		public string EntityName { get; internal set; }

		/// <summary>
		/// The name shown for the entity.
		/// </summary>
		public LocalizableText Name => GetAttribute(TCAttributes.Name).Value;

		public EntityComponent Parent { get; private set; }

		public ReadOnlyVersionedList<EntityComponent> Children { get; } = new ReadOnlyVersionedList<EntityComponent>();

		/// <summary>
		/// Moves the entity (from wherever it was) to that place among this one's children, or to their end.
		/// </summary>
		public void AddChild(EntityComponent child, int? position = null)
		{
			child.RemoveFromParent();
			child.Parent = this;
			Children.Insert(position is int at && at >= 0 && at < Children.Count ? at : Children.Count, child);
			Children.Version++;
			markDirty();
		}

		public void RemoveFromParent()
		{
			if (Parent != null)
			{
				Parent.Children.Remove(this);
				Parent.Children.Version++;
				Parent.markDirty();
				Parent = null;
			}
		}

		/// <summary>
		/// Gives the entity its name and the values of the attributes given.
		/// </summary>
		public void Introduce(string name, ReadOnlyAttributes attributes)
		{
			EntityName = name;
			foreach (IAttribute attribute in attributes)
			{
				Attributes.Set(attribute);
			}
			markDirty();
		}

		/// <summary>
		/// Puts a component beside this entity in its composition.
		/// </summary>
		public void Add(DataComponent component)
		{
			((DataComposition)this).Add(component);
		}

		/// <summary>
		/// A copy for another composition: same id, owner, name and attributes (it reads their
		/// current values); no parent, children or composition.
		/// </summary>
		public EntityComponent Clone()
		{
			return new EntityComponent(EntityID, OwningPlayerID, Attributes) { EntityName = EntityName };
		}

		public override string ToString()
		{
			return EntityName + "#" + EntityID;
		}
	}
}
