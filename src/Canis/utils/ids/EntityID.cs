namespace Canis.utils.ids
{
	/// <summary>
	/// Identifies an entity of a match.
	/// </summary>
	public sealed class EntityID : TypedID
	{
		public static readonly EntityID Empty = new EntityID(0);

		public EntityID(long id) : base(id)
		{
		}

		public EntityID(string id) : base(id)
		{
		}
	}
}
