namespace Canis.attributes
{
	/// <summary>
	/// An attribute definition whose values are of type T.
	/// </summary>
	public class AttributeDefinition<T> : AttributeDefinition
	{
		public AttributeDefinition(int key, string name) : base(key, name)
		{
		}

		internal override IAttribute CreateEmpty()
		{
			return new MutableAttribute<T>(this);
		}
	}
}
