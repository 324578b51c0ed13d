namespace IronCanis.networking.messages.effect
{
	/// <summary>
	/// A combat against a neutral force is decided.
	/// </summary>
	public class NeutralForceCombatResolutionEffect
	{
		public bool attackerWins;
	}
}
