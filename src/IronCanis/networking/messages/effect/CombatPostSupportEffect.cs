using System.Collections.Generic;
using Canis.utils.ids;

namespace IronCanis.networking.messages.effect
{
	/// <summary>
	/// Support is being chosen; the players who may support.
	/// </summary>
	public class CombatPostSupportEffect
	{
		public List<AccountID> EligibleSupporters;
	}
}
