/*
 * Shows the password field only when the game is not a friend game, re-evaluated in dirtyUpdate
 * from the subscribed CreateMatchDataComponent.
 */
using iron.match.components;
using UnityEngine;

namespace iron.match.create
{
    public class CreateMatchPasswordInputRenderer : VersionedSubscriber<CreateMatchDataComponent>
    {
        [SerializeField]
        private GameObject passwordInput;

        protected override void dirtyUpdate()
        {
            passwordInput.SetActive(!model.IsFriendGame);
        }
    }
}
