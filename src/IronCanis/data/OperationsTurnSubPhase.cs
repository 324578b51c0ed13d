namespace IronCanis.data
{
	/// <summary>
	/// The steps of the operations phase, as the playmat's sub-phase attribute holds them.
	/// </summary>
	public enum OperationsTurnSubPhase
	{
		Activation = 1,
	}
}
