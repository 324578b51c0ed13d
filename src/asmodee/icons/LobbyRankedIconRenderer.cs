/*
 * Shows the ranked icon only when the game's minimum rank is above 500; exactly 500 hides it.
 */
using UnityEngine;

namespace iron.asmodee.icons {
    public class LobbyRankedIconRenderer : VersionedSubscriber<GameDetailsComponent>{
        [SerializeField]
        private GameObject rankedObject;
        
        protected override void dirtyUpdate() {
            rankedObject.SetActive(model.MinRank > 500);
        }
        
    }
}
