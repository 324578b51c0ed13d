namespace IronCanis.data
{
	/// <summary>
	/// Kinds of order tokens.
	/// </summary>
	public enum OrderTypes
	{
		March,
		Movement,
		Defense,
		Support,
		Raid,
		ConsolidatePower,
		Garrison,
		Muster,
		Rally,
		Impersonate,
		SowDoubt,
	}
}
