namespace iron.match.selection
{
	/// <summary>
	/// The game's selection type; the game only names it (the raid sequence imports it).
	/// </summary>
	public class Selection
	{
	}
}
