/*
 * Supplies the seventh campaign scenario's action, a fresh Campaign07Actions object created around
 * the given match.
 */
using Canis;
using Canis.actions;
using cutscenes;
using IronCanis.match.actions.Campaign;

namespace iron.match.scenario
{
    public class Campaign07ScenarioAction : ScenarioAction
    {
        public override Action GetAction(Match match)
        {
            return new Campaign07Actions(match);
        }
    }
}
