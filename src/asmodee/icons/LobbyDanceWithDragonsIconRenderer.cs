/*
 * Shows the Dance with Dragons icon for a lobby game. The flags are compared by equality, so only
 * that exact value shows it.
 */
using UnityEngine;

namespace iron.asmodee.icons {
    public class LobbyDanceWithDragonsIconRenderer : VersionedSubscriber<GameDetailsComponent>{
        [SerializeField] 
        private GameObject danceWithDragonsObject;
        
        protected override void dirtyUpdate() {
            danceWithDragonsObject.SetActive(this.model.ExpansionFlags == IronCanis.networking.protobuf.IronGameConfiguration.Types.Expansions.DanceWithDragons);
        }
        
    }
}
