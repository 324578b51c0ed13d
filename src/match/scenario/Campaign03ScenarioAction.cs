/*
 * Returns a chained action for the third campaign that holds Campaign03Actions and
 * Campaign03Setup, listed in that order, both bound to the same match.
 */
using Canis;
using Canis.actions;
using cutscenes;
using IronCanis.match.actions;
using IronCanis.match.actions.Campaign;

namespace iron.match.scenario
{
    public class Campaign03ScenarioAction : ScenarioAction
    {
        public override Action GetAction(Match match)
        {
            return new ChainedAction(match,
                new Campaign03Actions(match),
                new Campaign03Setup(match)
            );
        }
    }
}
