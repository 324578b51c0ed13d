/*
 * Button handler that finds the enclosing player list cell, adds that cell's player as a friend to
 * the match being created, then fires an inspector-set event.
 */
using AsmodeeNet.UserInterface;
using solnerex.core;
using UnityEngine;
using UnityEngine.Events;

namespace iron.match.create
{
    public class AddFriendToMatchListener : MonoBehaviour
    {
        [SerializeField]
        private UnityEvent onFriendAdded;

        // Used from Buttons.
        public void Event_OnFriendClicked()
        {
            // The cell is looked up from this object's parents, so the listener has to sit under a
            // PlayerListModuleCell; the match list comes from Finder, which throws if none is
            // found.
            PlayerListModuleCell cell = this.GetComponentInParent<PlayerListModuleCell>();

            // Add player to match as friend.
            Finder.FindOrThrow<CreateGamePlayerList>().AddFriend(cell.Player);
            onFriendAdded?.Invoke();
        }
    }
}
