/*
 * Yields a new RestoreGameToFixed action for the given match each time the scenario requests its
 * action.
 */
using Canis;
using Canis.actions;
using cutscenes;
using gamelib.IronCanis.match.actions;
using IronCanis.data.attributes;

namespace iron.match.scenario
{
    public class ScenarioResetToFixed : ScenarioAction
    {
        public override Action GetAction(Match match)
        {
            return new RestoreGameToFixed(match);
        }
    }
}
