/*
 * Shows how many players are in the lobby, refreshed from the lobby workflow's player list events
 * while this object is enabled.
 */
using System.Collections.Generic;
using AsmodeeNet.Foundation;
using com.daysofwonder;
using Canis.utils.localization;
using TMPro;
using UnityEngine;

namespace iron.asmodee
{
    public class LobbyOnlinePlayerCountRenderer : MonoBehaviour
    {
        [SerializeField] private TMP_Text countText;

        private int currentPlayerCount;

        private void OnEnable()
        {
            CoreApplication.Instance.ScalableServerManager.LobbyWorkflow.LobbyPlayersUpdated += onPlayersUpdated;
        }

        private void OnDisable()
        {
            // The null-conditional checks skip unsubscribing when the workflow is no longer
            // reachable.
            if (CoreApplication.Instance?.ScalableServerManager?.LobbyWorkflow != null)
            {
                CoreApplication.Instance.ScalableServerManager.LobbyWorkflow.LobbyPlayersUpdated -= onPlayersUpdated;
            }
        }

        private void onPlayersUpdated(IList<Player> players)
        {
            currentPlayerCount = players.Count;
            updatePlayerCountText();
        }

        private void updatePlayerCountText()
        {
            // The count is formatted with the n0 pattern in the current culture, so 12345 becomes
            // 12,345 where commas group digits.
            countText.text = L.LT("pvp.create.playersOnline", $"{currentPlayerCount:n0}");
        }
    }
}
