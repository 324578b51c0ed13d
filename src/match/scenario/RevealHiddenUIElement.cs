/*
 * Hands the configured list of visual elements to a RemoveHiddenElements action for the given
 * match when the scenario requests its action.
 */
using System.Collections.Generic;
using Canis;
using Canis.actions;
using cutscenes;
using IronCanis.data;
using IronCanis.match.actions;

namespace iron.match.scenario
{
    public class RevealHiddenUIElement : ScenarioAction
    {
        public List<VisualElements> visualElements;
        
        public override Action GetAction(Match match)
        {
            return new RemoveHiddenElements(visualElements, match);
        }
    }
}
