/*
 * Shows the karma icon for a lobby game whenever its minimum karma is above zero.
 */
using UnityEngine;

namespace iron.asmodee.icons {
    public class LobbyKarmaIconRenderer : VersionedSubscriber<GameDetailsComponent>{
        [SerializeField]
        private GameObject karmaObject;
        
        protected override void dirtyUpdate() {
            karmaObject.SetActive(model.MinKarma > 0);
        }
        
    }
}
