/*
 * Swaps two groups of objects on the game's InProgress flag: new-game items show while it is false
 * and in-progress items while it is true, so the two groups are always set opposite.
 */
using solnerex.core.data.composition;
using UnityEngine;

namespace iron.asmodee
{
    public class LobbyInProgressRenderer : VersionedSubscriber<GameDetailsComponent>
    {
        [SerializeField] private GameObject[] newGameItems;
        [SerializeField] private GameObject[] inProgressItems;

        protected override void dirtyUpdate() {
            foreach (var newGame in newGameItems) {
                newGame.SetActive(!model.InProgress);
            }

            foreach (var inProgress in inProgressItems) {
                inProgress.SetActive(model.InProgress);
            }
        }
    }
}
