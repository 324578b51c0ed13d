using Canis.utils.ids;

namespace IronCanis.networking.messages.effect
{
	/// <summary>
	/// The combat is decided.
	/// </summary>
	public class CombatResolutionEffect
	{
		public int attackerScore;
		public int defenderScore;
		public AccountID winner;
	}
}
