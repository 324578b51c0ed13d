/*
 * Sets the Tides of Battle icon's active state from the game's setting on each model change.
 */
using UnityEngine;

namespace iron.asmodee.icons {
    public class LobbyTidesOfBattleIconRenderer : VersionedSubscriber<GameDetailsComponent>{
        [SerializeField] 
        private GameObject tidesOfBattleObject;
        
        protected override void dirtyUpdate() {
            tidesOfBattleObject.SetActive(this.model.TidesOfBattleOn);
        }
        
    }
}
