namespace IronCanis.data
{
	/// <summary>
	/// Values of the playmat's SelectionPhase attribute: 1 is the bidding on the influence tracks,
	/// 2 the wildling bid (both count as bidding).
	/// </summary>
	public enum Phases
	{
		Wildling = 2
	}
}
