/*
 * Copies the game's name into the TMP_Text on this same GameObject.
 */
using solnerex.core.data.composition;

namespace iron.asmodee
{
    public class LobbyGameNameRenderer : VersionedSubscriber<GameDetailsComponent>
    {
        protected override void dirtyUpdate() {
            GetComponent<TMPro.TMP_Text>().text = model.GameName;
        }
    }
}
