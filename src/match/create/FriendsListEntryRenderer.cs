/*
 * Each time the list is enabled, hides the friend entries for players who are already in the match
 * being created.
 */
using AsmodeeNet.UserInterface;
using solnerex.core;
using UnityEngine;

namespace iron.match.create
{
    public class FriendsListEntryRenderer : MonoBehaviour
    {
        [SerializeField]
        private Transform playersParent;

        private void OnEnable()
        {
            var createGamePlayerList = Finder.FindOrThrow<CreateGamePlayerList>();

            // Only children that carry a PlayerListModuleCell are touched. Visibility is
            // recomputed on every enable, so a player who was removed from the match appears
            // again.
            for (int i = 0; i < playersParent.childCount; i++)
            {
                var playerCell = playersParent.GetChild(i).GetComponent<PlayerListModuleCell>();
                if (playerCell != null)
                {
                    playerCell.gameObject.SetActive(!createGamePlayerList.MatchContainsPlayer(playerCell.Player));
                }
            }
        }
    }
}
