/*
 * Switches a scene object from the create-match model, keeping it active only when the match is
 * not a friend game.
 */
using solnerex;
using iron.match.components;
using UnityEngine;

namespace iron.asmodee
{
    public class LobbyCreateFriendGameHiddenRenderer : VersionedSubscriber<CreateMatchDataComponent>
    {
        [SerializeField]
        private GameObject hiddenObject = default;

        protected override void dirtyUpdate()
        {
            hiddenObject.SetActive(!model.IsFriendGame);
        }
    }
}
