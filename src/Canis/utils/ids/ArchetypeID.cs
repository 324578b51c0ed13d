namespace Canis.utils.ids
{
	/// <summary>
	/// Identifies an archetype (the fixed description of a card, house or product).
	/// </summary>
	public sealed class ArchetypeID : TypedID
	{
		public static readonly ArchetypeID Empty = new ArchetypeID(0);

		public ArchetypeID(long id) : base(id)
		{
		}

		public ArchetypeID(string id) : base(id)
		{
		}
	}
}
