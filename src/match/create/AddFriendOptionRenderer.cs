/*
 * Shows the add-friend option for a player slot only when that slot's data is in friend-game mode.
 */
using Canis.localization;
using solnerex.core;
using gamelib;
using gamelib.ui;
using iron.match.create.components;
using UnityEngine;

namespace iron.match.create
{
    public class AddFriendOptionRenderer : VersionedSubscriber<PlayerSlotData>
    {
        [SerializeField]
        private GameObject addFriend;

        protected override void dirtyUpdate()
        {
            addFriend.SetActive(model.IsFriendGame);
        }
    }
}
