/*
 * Supplies the second tutorial's scenario action, a fresh TutorialTwoWinGameAction object created
 * around the given match.
 */
using Canis;
using Canis.actions;
using cutscenes;
using iron.match.commands;
using IronCanis.match.actions.Campaign;

namespace iron.match.scenario
{
    public class TutorialTwoWinGame : ScenarioAction
    {
        public override Action GetAction(Match match)
        {
            return new TutorialTwoWinGameAction(match);
        }
    }
}
