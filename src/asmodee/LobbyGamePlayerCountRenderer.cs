/*
 * Fills the localized lobby.playercount text with taken and total spots: 6 total with 2 open
 * passes 4 and 6.
 */
using Canis.utils.localization;
using solnerex.core.data.composition;
using TMPro;

namespace iron.asmodee
{
    public class LobbyGamePlayerCountRenderer : VersionedSubscriber<GamePlayersComponent>
    {
        protected override void dirtyUpdate() {
            GetComponent<TMP_Text>().text = L.LT("lobby.playercount", model.TotalSpots - model.AvailableSpots, model.TotalSpots);
        }
    }
}
