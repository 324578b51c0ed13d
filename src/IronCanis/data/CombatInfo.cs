namespace IronCanis.data
{
	/// <summary>
	/// The state of the combat under way, held by the playmat.
	/// </summary>
	public class CombatInfo
	{
		public CombatPhases combatPhase;
	}
}
