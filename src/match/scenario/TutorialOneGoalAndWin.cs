/*
 * Supplies the first tutorial's scenario action, a fresh Tutorial01Actions object created around
 * the given match.
 */
using Canis;
using Canis.actions;
using cutscenes;
using IronCanis.match.actions.Campaign;

namespace iron.match.scenario
{
    public class TutorialOneGoalAndWin : ScenarioAction
    {
        public override Action GetAction(Match match)
        {
            return new Tutorial01Actions(match);
        }
    }
}
