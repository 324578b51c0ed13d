// Stand-in for the rules engine's action helpers (Canis.actions).
using System.Collections.Generic;

namespace Canis.actions
{
	public static class ActionExtensions
	{
		// The actions of the sequence, taken when the action runs; kept, not run.
		public static Action AsAction(this IEnumerable<Action> actions, Match match)
		{
			return new ChainedAction(match, actions);
		}
	}
}
