/*
 * Returns a chained action for the tenth campaign holding Campaign10Actions and then
 * Campaign10Setup, both bound to the same match.
 */
using Canis;
using Canis.actions;
using cutscenes;
using IronCanis.match.actions.Campaign;

namespace iron.match.scenario
{
    public class Campaign10ScenarioAction : ScenarioAction
    {
        public override Action GetAction(Match match)
        {
            return new ChainedAction(match, 
                new Campaign10Actions(match),
                new Campaign10Setup(match)
                );
        }
    }
}
