/*
 * Shows the localized on or off text for the game's Tides of Battle setting in the TMP_Text on
 * this GameObject.
 */
using Canis.utils.localization;
using solnerex.core.data.composition;
using TMPro;

namespace iron.asmodee
{
    public class LobbyGameTidesOfBattleRenderer : VersionedSubscriber<GameDetailsComponent>
    {
        protected override void dirtyUpdate() {
            GetComponent<TMP_Text>().text = model.TidesOfBattleOn ? L.LT("generic.on") : L.LT("generic.off");
        }
    }
}
