/*
 * Shows the Feast for Crows icon for a lobby game. The flags are compared by equality, so only
 * that exact value shows it.
 */
using IronCanis.networking.protobuf;
using UnityEngine;

namespace iron.asmodee.icons {
    public class LobbyFeastForCrowsIconRenderer : VersionedSubscriber<GameDetailsComponent>{
        [SerializeField] 
        private GameObject feastForCrowsObject;
        
        protected override void dirtyUpdate() {
            feastForCrowsObject.SetActive(this.model.ExpansionFlags == IronGameConfiguration.Types.Expansions.FeastForCrows);
        }
        
    }
}
