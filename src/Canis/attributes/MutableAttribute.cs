namespace Canis.attributes
{
	/// <summary>
	/// An attribute whose value can be set; OriginalValue keeps the value it had before the last
	/// change.
	/// </summary>
	public class MutableAttribute<T> : ReadOnlyAttribute<T>
	{
		public MutableAttribute(AttributeDefinition<T> definition) : base(definition)
		{
		}

		public T OriginalValue { get; set; }

		public new T Value
		{
			get => base.Value;
			set => Assign(value);
		}

		public override void Assign(object newValue)
		{
			OriginalValue = base.Value;
			base.Assign(newValue);
		}
	}
}
