/*
 * Keeps a PlayerLevelComponent in the provider's data matched to the authenticated player's karma
 * and rank score. Auth events are attached in Awake and detached only in OnDestroy, so updates
 * keep arriving while the object is disabled; OnEnable pulls the current state. The component is
 * created once and published through the provider, and later changes update that same instance.
 */
using AsmodeeNet.Foundation;
using solnerex.core.data.composition;
using iron.match.player;
using UnityEngine;

namespace iron.asmodee {
    public class SetPlayerLevelData : MonoBehaviour {
        [SerializeField]
        private SubscriptionProvider provider;
        
        private PlayerLevelComponent playerLevelComponent;
        
        private void Awake() {
            CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.Authenticated += setData;
            CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.DeAuthenticated += unsetData;
        }

        private void OnEnable() {
            setData();
        }

        private void OnDestroy() {
            CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.Authenticated -= setData;
            CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.DeAuthenticated -= unsetData;
        }

        /// <summary>
        /// With no authenticated player this falls through to unsetData. The first call that finds
        /// a player creates and publishes the component; later calls update it with the flag true.
        /// </summary>
        private void setData() {
            com.daysofwonder.Player player = CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.AuthenticatedPlayer;

            if (player != null) {
                if (playerLevelComponent == null) {
                    playerLevelComponent = new PlayerLevelComponent(player.Karma, player.RankScore);

                    provider.Data = new DataComposition(playerLevelComponent);
                } else {
                    playerLevelComponent.UpdateWith(player.Karma, player.RankScore, true);
                }
            } else {
                unsetData();
            }
        }

        private void unsetData() {
            // Before any player has been seen the component is null and nothing happens. Otherwise
            // karma and rank go to zero with the flag false.
            playerLevelComponent?.UpdateWith(0, 0d, false);
        }
    }
}
