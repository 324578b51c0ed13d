/*
 * Shows the your-turn marker only for a game in progress where it is the local player's turn.
 */
using solnerex.core.data.composition;
using UnityEngine;

namespace iron.asmodee
{
    public class LobbyYourTurnRenderer : VersionedSubscriber<GamePlayersComponent>
    {
        [SerializeField] private GameObject yourTurn;

        protected override void dirtyUpdate()
        {
            GameDetailsComponent gameDetails = model.GetOne<GameDetailsComponent>();

            yourTurn.SetActive(gameDetails.InProgress && model.IsLocalPlayersTurn);
        }
    }
}
