namespace IronCanis.data
{
	/// <summary>
	/// The influence tracks.
	/// </summary>
	public enum Tracks
	{
		IronThrone,
		Fiefdoms,
		Fiefdom = Fiefdoms,
		KingsCourt,
	}
}
