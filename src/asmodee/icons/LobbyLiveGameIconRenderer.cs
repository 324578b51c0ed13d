/*
 * Sets the live-game icon's active state from the game's IsLiveGame flag on each model change.
 */
using UnityEngine;

namespace iron.asmodee.icons {
    public class LobbyLiveGameIconRenderer : VersionedSubscriber<GameDetailsComponent>{
        [SerializeField] 
        private GameObject liveGameIcon;
        
        protected override void dirtyUpdate() {
            liveGameIcon.SetActive(this.model.IsLiveGame);
        }
        
    }
}
