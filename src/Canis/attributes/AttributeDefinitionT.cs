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

		/// <summary>
		/// A new attribute of this definition holding the value.
		/// </summary>
		public MutableAttribute<T> Factory(T value)
		{
			return new MutableAttribute<T>(this) { Value = value };
		}

		internal override IAttribute FromJSON(System.Text.Json.JsonElement value)
		{
			return Factory(System.Text.Json.JsonSerializer.Deserialize<T>(value, Canis.json.JSON.Options));
		}

		internal override IAttribute CreateEmpty()
		{
			return new MutableAttribute<T>(this);
		}
	}
}
