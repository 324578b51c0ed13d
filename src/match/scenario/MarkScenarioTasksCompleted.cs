/*
 * Sets the CompletedScenarioTasks attribute on the match playmat to true. The single change comes
 * from an iterator method, and AsAction turns that enumerable of actions into one action for the
 * match.
 */
using System.Collections.Generic;
using Canis;
using Canis.actions;
using cutscenes;
using IronCanis.data.attributes;
using IronCanis.match.actions;

namespace iron.match.scenario
{
    public class MarkScenarioTasksCompleted : ScenarioAction
    {
        public override Action GetAction(Match match)
        {
            return run(match).AsAction(match);
        }

        private IEnumerable<Action> run(Match match)
        {
            yield return new ChangeAttribute<bool?>(
                IronAttributes.CompletedScenarioTasks,
                true,
                match
            ).Targeting(match.Playmat);
        }

    }
}
