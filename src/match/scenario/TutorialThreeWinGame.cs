/*
 * Supplies the third tutorial's scenario action, a fresh TutorialThreeActions object created
 * around the given match.
 */
using Canis;
using Canis.actions;
using cutscenes;
using IronCanis.match.actions.Campaign;

namespace iron.match.scenario
{
    public class TutorialThreeWinGame : ScenarioAction
    {
        public override Action GetAction(Match match)
        {
            return new TutorialThreeActions(match);
        }
    }
}
