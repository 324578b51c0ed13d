/*
 * Writes the localized on or off label for whether house selection is enabled into the assigned
 * text field.
 */
using Canis.utils.localization;
using solnerex.core.data.composition;
using TMPro;
using UnityEngine;

namespace iron.asmodee
{
    public class LobbyHouseSelectionEnabledRenderer : VersionedSubscriber<GameDetailsComponent>
    {
        [SerializeField] private TMP_Text text;

        protected override void dirtyUpdate()
        {
            string key = model.IsHouseSelectionEnabled ? "generic.on" : "generic.off";
            text.text = L.LT(key);
        }
    }
}
