namespace IronCanis.data
{
	/// <summary>
	/// Parts of the board that a player's view can hide.
	/// </summary>
	public enum VisualElements
	{
		IronThrone,
		KingsCourt,
		PowerTrackIronThrone,
		PowerTrackFiefdom,
		PowerTrackKingsCourt,
	}
}
