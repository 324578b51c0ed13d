namespace Canis.attributes
{
	/// <summary>
	/// Describes an entity attribute; Key is stable across builds.
	/// </summary>
	public abstract class AttributeDefinition
	{
		public readonly int Key;
		public readonly string Name;

		protected AttributeDefinition(int key, string name)
		{
			Key = key;
			Name = name;
		}

		/// <summary>
		/// A new attribute of this definition that holds no value yet.
		/// </summary>
		internal abstract IAttribute CreateEmpty();

		/// <summary>
		/// The attribute holding the value read from its JSON form.
		/// </summary>
		internal abstract IAttribute FromJSON(System.Text.Json.JsonElement value);
	}
}
