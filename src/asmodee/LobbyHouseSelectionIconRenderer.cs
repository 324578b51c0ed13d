/*
 * Shows the icon only when house selection is disabled for the game.
 */
using solnerex.core.data.composition;
using UnityEngine;

namespace iron.asmodee
{
    public class LobbyHouseSelectionIconRenderer : VersionedSubscriber<GameDetailsComponent>
    {
        [SerializeField] private GameObject icon;

        protected override void dirtyUpdate() {
            icon.SetActive(!model.IsHouseSelectionEnabled);
        }
    }
}
