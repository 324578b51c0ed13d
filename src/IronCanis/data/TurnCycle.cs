namespace IronCanis.data
{
	/// <summary>
	/// The phases of a game round, as the playmat's phase attribute holds them.
	/// </summary>
	public enum TurnCycle
	{
		ActionPhase_Operations_Main = 1,
	}
}
