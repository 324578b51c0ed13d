/*
 * Produces one chained action that writes the configured title into the SpecialRulesTitle display
 * text attribute and the rules text into SpecialRules. Both strings are passed through as they
 * stand.
 */
using Canis;
using Canis.actions;
using cutscenes;
using iron.match.commands;
using IronCanis.data.attributes;
using IronCanis.match.actions;

namespace iron.match.scenario
{
    public class CampaignSetSpecialRules : ScenarioAction
    {
        public string title;
        public string specialRules;
        
        public override Action GetAction(Match match)
        {
            return new ChainedAction(match,
                new SetDisplayTextAttribute(match, title, IronAttributes.SpecialRulesTitle),
                new SetDisplayTextAttribute(match, specialRules, IronAttributes.SpecialRules));
        }
    }
}
