/*
 * Shows the add-player option for a slot only when the slot is not in friend-game mode, the
 * inverse of the add-friend option.
 */
using Canis.localization;
using gamelib;
using gamelib.ui;
using iron.match.create.components;
using UnityEngine;

namespace iron.match.create
{
    public class AddPlayerOptionRenderer : VersionedSubscriber<PlayerSlotData>
    {
        [SerializeField]
        private GameObject addPlayer;

        protected override void dirtyUpdate()
        {
            addPlayer.SetActive(!model.IsFriendGame);
        }
    }
}
