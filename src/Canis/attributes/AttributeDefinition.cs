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
	}
}
