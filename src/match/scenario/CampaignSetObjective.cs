/*
 * Turns the configurable objective field into a SetObjective action on the given match whenever
 * the scenario asks for its action.
 */
using Canis;
using Canis.actions;
using cutscenes;
using IronCanis.scenario;
using iron.canis.actions;

namespace iron.match.scenario
{
    public class CampaignSetObjective : ScenarioAction
    {
        public Objective objective;
        
        public override Action GetAction(Match match)
        {
            return new SetObjective(match, objective);
        }
    }
}
