/*
 * Shows the localized player-limit rule of the selected expansion whenever the
 * CreateMatchDataComponent model changes.
 */
using Canis.utils.localization;
using iron.match.components;
using TMPro;
using UnityEngine;

namespace iron.match.create
{
    public class ExpansionRulesRenderer : VersionedSubscriber<CreateMatchDataComponent>
    {
        [SerializeField]
        private TMP_Text rulesText;

        private const string DanceWithDragonsRules = "match.setup.adwd.playerLimit";
        private const string FeastForCrowsRules = "match.setup.affc.playerLimit";

        protected override void dirtyUpdate()
        {
            // DanceWithDragons wins when both flags are on, and the text is cleared when neither
            // is on, which matches ExpansionDescriptionRenderer's precedence.
            if (model.DanceWithDragonsOn)
            {
                rulesText.text = L.LT(DanceWithDragonsRules);
            }
            else if (model.FeastForCrowsOn)
            {
                rulesText.text = L.LT(FeastForCrowsRules);
            }
            else
            {
                rulesText.text = string.Empty;
            }
        }
    }
}
