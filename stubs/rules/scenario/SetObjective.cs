// Stand-in for the rules engine's action that gives the scenario an objective (iron.canis.actions): kept, not run.
using Canis;
using Canis.actions;
using IronCanis.scenario;

namespace iron.canis.actions
{
	public class SetObjective : Action
	{
		public readonly Objective Objective;

		public SetObjective(Match match, Objective objective)
		{
			Objective = objective;
		}
	}
}
