namespace IronCanis.data
{
	/// <summary>
	/// The steps of a combat, in order.
	/// </summary>
	public enum CombatPhases
	{
		Starting,
		MovingArmies,
		DefenderSelection,
		SelectingHouse,
		ChooseHouseCards,
		CombatPhase2StrengthSelect,
		CombatEnded,
	}
}
