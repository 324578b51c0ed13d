// Stand-in for the rules engine's chained action (Canis.actions): the actions to run one after another, kept, not run.
using System.Collections.Generic;

namespace Canis.actions
{
	public class ChainedAction : Action
	{
		public readonly List<Action> Actions;

		public ChainedAction(Match match, IEnumerable<Action> actions)
		{
			Actions = new List<Action>(actions);
		}

		public ChainedAction(Match match, params Action[] actions) : this(match, (IEnumerable<Action>)actions)
		{
		}
	}
}
