/*
 * Hides hiddenObject for friend games and shows it for all other games, refreshed on each
 * dirtyUpdate.
 */
using UnityEngine;

namespace iron.asmodee
{
    public class LobbyGameModalFriendGameRenderer : VersionedSubscriber<GameDetailsComponent>
    {
        [SerializeField] private GameObject hiddenObject;
        
        protected override void dirtyUpdate()
        {
            hiddenObject.SetActive(!model.IsFriendGame);
        }
    }
}
