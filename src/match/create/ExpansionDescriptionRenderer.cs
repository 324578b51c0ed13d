/*
 * Shows the localized description of the selected expansion whenever the CreateMatchDataComponent
 * model changes.
 */
using Canis.utils.localization;
using iron.match.components;
using TMPro;
using UnityEngine;

namespace iron.match.create
{
    public class ExpansionDescriptionRenderer : VersionedSubscriber<CreateMatchDataComponent>
    {
        [SerializeField]
        private TMP_Text descriptionText;

        private const string DanceWithDragonsDescription = "match.setup.adwd.description";
        private const string FeastForCrowsDescription = "match.setup.affc.description";

        protected override void dirtyUpdate()
        {
            // DanceWithDragons takes priority: if both flags are on, only its description shows.
            // If neither is on, the text is cleared so a stale description doesn't remain.
            if (model.DanceWithDragonsOn)
            {
                descriptionText.text = L.LT(DanceWithDragonsDescription);
            }
            else if(model.FeastForCrowsOn)
            {
                descriptionText.text = L.LT(FeastForCrowsDescription);
            }
            else
            {
                descriptionText.text = string.Empty;
            }
        }
    }
}
