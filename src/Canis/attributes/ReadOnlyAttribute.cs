namespace Canis.attributes
{
	/// <summary>
	/// An attribute that its holder can read; the value is changed only through the holder.
	/// A value of another type than T (an absent value included) reads as default(T).
	/// </summary>
	public class ReadOnlyAttribute<T> : IAttribute<T>
	{
		private object value;

		public ReadOnlyAttribute(AttributeDefinition<T> definition)
		{
			Definition = definition;
		}

		public AttributeDefinition<T> Definition { get; }

		public int Name => Definition.Key;

		public T Value => value is T typed ? typed : default;

		object IAttribute.Value => value;

		public ulong Version { get; private set; }

		public virtual void Assign(object newValue)
		{
			value = newValue;
			Version++;
		}

		public IAttribute Copy()
		{
			var copy = new MutableAttribute<T>(Definition);
			copy.Assign(value);
			return copy;
		}

		public override string ToString()
		{
			return Definition.Name + "=" + value;
		}
	}
}
