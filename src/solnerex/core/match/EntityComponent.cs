namespace solnerex.core.match
{
	/// <summary>
	/// A game entity: a unit, an area, a card or a player.
	/// </summary>
	public class EntityComponent
	{
	}
}
