/*
 * Shows karma pips for the player at playerIndex, lighting as many pips as RankUtil derives from
 * that player's karma.
 */
using solnerex.core.data.composition;
using iron.match.util;
using UnityEngine;
using Utils;

namespace iron.asmodee
{
    public class LobbyModalKarmaRenderer : VersionedSubscriber<GamePlayersComponent>
    {
        [SerializeField] private int playerIndex;
        [SerializeField] private GameObject[] karmaPips;

        protected override void dirtyUpdate()
        {
            // A null model, a null player list or an out-of-range index logs a warning and leaves
            // the pips as they were.
            if (!(model?.Players?.Count > playerIndex) || playerIndex < 0)
            {
                UnityEngine.Debug.LogWarning($"Could not find player at index {playerIndex} in {(model?.Players != null ? StringUtil.JoinString(model.Players, ", ") : null)}");
                return;
            }

            com.daysofwonder.Player player = model.Players[playerIndex];

            if(player.WWWId != 0) {
                int pipAmount = RankUtil.ConvertKarmaToPipAmount(player.Karma);

                for (int i = 0; i < karmaPips.Length; i++)
                {
                    // Pip i lights when the amount exceeds i, so an amount of 3 lights the first
                    // three pips.
                    karmaPips[i].SetActive(pipAmount >= i + 1);
                }
            }
        }
    }
}
