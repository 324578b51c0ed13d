namespace Canis.attributes
{
	/// <summary>
	/// An attribute that its holder can read; the value is changed only through the holder.
	/// </summary>
	public abstract class ReadOnlyAttribute : IAttribute
	{
		private object value;

		public abstract int Name { get; }

		public object Value => value;

		public string ValueAsString => value?.ToString();

		public ulong Version { get; private set; }

		public virtual void Assign(object newValue)
		{
			value = newValue;
			Version++;
		}

		public abstract IAttribute Copy();

		/// <summary>
		/// Takes the value of the other attribute.
		/// </summary>
		public void Set(IAttribute other)
		{
			Assign(other.Value);
		}
	}

	/// <summary>
	/// A read-only attribute whose values are of type T; a value of another type (an absent value
	/// included) reads as default(T).
	/// </summary>
	public class ReadOnlyAttribute<T> : ReadOnlyAttribute, IAttribute<T>
	{
		public ReadOnlyAttribute(AttributeDefinition<T> definition)
		{
			Definition = definition;
		}

		public AttributeDefinition<T> Definition { get; }

		public override int Name => Definition.Key;

		public new T Value => base.Value is T typed ? typed : default;

		public override IAttribute Copy()
		{
			var copy = new MutableAttribute<T>(Definition);
			copy.Assign(base.Value);
			return copy;
		}

		public override string ToString()
		{
			return Definition.Name + "=" + base.Value;
		}
	}
}
