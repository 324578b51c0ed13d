/*
 * Shows details of a lobby game. It attaches the local player's karma and rank score to the
 * clicked entry's data, gives that data to this modal's provider, and shows a live-mode notice
 * once.
 */
using AsmodeeNet.Foundation;
using AsmodeeNet.UserInterface;
using solnerex.core.commands;
using gamelib.match.commands;
using iron.asmodee;
using iron.prefs;
using UnityEngine;

namespace iron.match.create
{
    public class LobbyGameInfoModal : MonoBehaviour
    {
        [SerializeField] 
        private SubscriptionProvider provider;
        
        public void Event_SetGameInfoData(SubscriptionProvider provider)
        {
            var authenticatedPlayer = CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.AuthenticatedPlayer;
            var playerLevelComponent = new PlayerLevelComponent(authenticatedPlayer.Karma, authenticatedPlayer.RankScore);
            // The level component is added to the source provider's data before that data is
            // assigned to this modal's provider, so the modal's data includes it.
            provider.Data.Add(playerLevelComponent);

            this.provider.Data = provider.Data;

            bool isLiveGame = provider.Data.GetOne<GameDetailsComponent>().IsLiveGame;

            // The persisted preference is set right after the prompt, so the live-mode notice
            // appears only for the first live game the player opens.
            if (isLiveGame && !Prefs.SeenLiveModePrompt.Get())
            {
                CommandUtil.Execute(new ShowOkPrompt("prompts.lobby.livemode", false, null));
                Prefs.SeenLiveModePrompt.Set(true);
            }
        }
    }
}
