/*
 * Hides the live mode row for friend games; for other games it shows the row with a localized on
 * or off text for IsLiveGame, and leaves the text unchanged while the row is hidden.
 */
using Canis.utils.localization;
using solnerex.core.data.composition;
using UnityEngine;

namespace iron.asmodee
{
    public class LobbyLiveGameEnabledRenderer : VersionedSubscriber<GameDetailsComponent>
    {
        [SerializeField] private GameObject liveMode;
        [SerializeField] private TMPro.TMP_Text enabledText;

        protected override void dirtyUpdate() {
            liveMode.SetActive(!model.IsFriendGame);

            if (!model.IsFriendGame) {
                enabledText.text = model.IsLiveGame ? L.LT("generic.on") : L.LT("generic.off");
            }
        }
    }
}
