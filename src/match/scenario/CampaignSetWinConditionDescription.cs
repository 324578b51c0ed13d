/*
 * Wraps the configured description string in a SetDisplayTextAttribute action that stores it under
 * the WinConditionDescription attribute for the given match.
 */
using Canis;
using Canis.actions;
using cutscenes;
using iron.match.commands;
using IronCanis.data.attributes;
using IronCanis.match.actions;

namespace iron.match.scenario
{
    public class CampaignSetWinConditionDescription : ScenarioAction
    {
        public string description;
        
        public override Action GetAction(Match match)
        {
            return new SetDisplayTextAttribute(match, description, IronAttributes.WinConditionDescription);
        }
    }
}
