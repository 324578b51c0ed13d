/*
 * Activates one player element per spot the game has and deactivates the rest, so the visible list
 * matches TotalSpots.
 */
namespace iron.asmodee
{
    using solnerex.core.data.composition;
    using UnityEngine;

    public class LobbyGamePlayerListRenderer : VersionedSubscriber<GamePlayersComponent>
    {
        [SerializeField] private LobbyGamePlayerRenderer[] playerElements;

        protected override void dirtyUpdate() {
            for (var i = 0; i < model.TotalSpots; i++) {
                playerElements[i].gameObject.SetActive(true);
            }

            // With 4 spots and 6 elements, elements 4 and 5 are hidden; every index below
            // TotalSpots needs an element.
            for (var i = model.TotalSpots; i < playerElements.Length; i++) {
                playerElements[i].gameObject.SetActive(false);
            }
        }
    }
}
