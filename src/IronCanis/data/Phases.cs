namespace IronCanis.data
{
	/// <summary>
	/// Values of the playmat's SelectionPhase attribute: 0 while the match is set up, 1 is the
	/// bidding on the influence tracks, 2 the wildling bid (both count as bidding).
	/// </summary>
	public enum Phases
	{
		NotReady = 0,
		Wildling = 2
	}
}
