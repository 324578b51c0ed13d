/*
 * Supplies the first campaign scenario's action: each call returns a new Campaign01Actions built
 * around the given match.
 */
using Canis;
using Canis.attributes;
using Canis.actions;
using cutscenes;
using IronCanis.data.attributes;
using IronCanis.match.actions.Campaign;

namespace iron.match.scenario
{
    public class Campaign01ScenarioAction : ScenarioAction
    {
        public override Action GetAction(Match match)
        {
            return new Campaign01Actions(match);
        }
    }
}
