namespace Canis.utils.ids
{
	/// <summary>
	/// Identifies an archetype by its id string.
	/// </summary>
	public readonly record struct ArchetypeID(string Id);
}
