/*
 * Handles the quick play button. It joins the first public lobby game with an open spot; otherwise
 * it creates a default PvP game and shows a text-only waiting prompt until the next lobby games
 * update. Pressing again while the local player sits in a default-named game, or while the prompt
 * is up, creates no second game.
 */
using System;
using AsmodeeNet.Foundation;
using com.daysofwonder;
using com.daysofwonder.async;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.data.composition;
using iron.asmodee.analytics;
using iron.asmodee.utils;
using iron.client.prompt;
using iron.prompt.data;
using UnityEngine;

namespace iron.asmodee
{
    public class LobbyQuickPlayController : MonoBehaviour
    {
        private LobbyGameList    gameList;
        /// <summary>
        /// Non-null only between creating a game and the next lobby games update; it doubles as the
        /// flag that a creation is pending.
        /// </summary>
        private client.prompt.prompts.GenericPrompt creatingGamePrompt;

        private void Awake(){
            gameList = Finder.FindOrThrow<LobbyGameList>();
        }
        
        public void Event_QuickPlay(){
            var gameToJoinID = 0L;    
            GameConfiguration gameConfigurations = AsmodeeMatchUtil.CreateDefaultPvPMatch();
            var foundAlreadyCreatedGame = false;   
            
            // Games are scanned in list order; private games are skipped, and the local player's
            // own default-named game is noted but not joined.
            foreach (DataComposition dataComposition in gameList.LobbyGamesData) {
                GamePlayersComponent    gamePlayers  = dataComposition.GetOne<GamePlayersComponent>();
                GameDetailsComponent detail = dataComposition.GetOne<GameDetailsComponent>();
                
                if(detail.Private)continue;

                if (gamePlayers.LocalPlayerInGame && gameConfigurations.Name == detail.GameName)
                {
                    foundAlreadyCreatedGame = true;
                    continue;
                }

                // The first public game with a free spot wins and ends the scan, so an own game
                // later in the list is not noted.
                if(gamePlayers.AvailableSpots > 0) {
                    gameToJoinID = detail.GameId;
                    break; 
                }
            }

            if (!foundAlreadyCreatedGame)
            {
                // A pending creation counts as an existing game and blocks a second create.
                foundAlreadyCreatedGame = creatingGamePrompt != null;
            }
            
            if(gameToJoinID != 0){
                gameList.JoinGame(gameToJoinID);
            }
            else{
                if(!foundAlreadyCreatedGame){
                    CoreApplication.Instance.ScalableServerManager.LobbyWorkflow.CreateGame(onGameCreated, gameConfigurations);
                    showCreatingGamePrompt();
                }
                else
                {
                    // The error prompt shows only for an existing game; while the waiting prompt
                    // is up, the press does nothing.
                    if (creatingGamePrompt == null)
                    {
                        showErrorCreationPrompt();
                    }
                }
            }
        }

        private void showErrorCreationPrompt(){
            var button = new iron.prompt.data.PromptButton("generic.ok", delegate { });
            var prompt_data   = new GenericPromptData("pvp.create.alreadyCreated", new[] { button });
            var prompt        = new client.prompt.prompts.GenericPrompt(new solnerex.core.data.composition.DataComposition(prompt_data), new[] { "GenericPrompt" });
            CommandUtil.Execute(new client.prompt.commands.DisplayIronPrompt(IronModalScope.Dialog, prompt));
        }

        private void onGameCreated(ErrorCode? errorCode, GameDetails gameDetails){
            Debug.Log("LobbyManager.createGameCallback." + " ErrorCode: " + (errorCode ?? 0) + ", GameId: " + gameDetails?.GameId);
            // This callback only logs and reports the table to analytics; onGameAdded closes the
            // waiting prompt.
            Finder.FindOrThrow<TableAnalyticsManager>().TableStart(gameDetails, AsmodeeNet.Analytics.TABLE_START.launch_method.quickmatch);
        }

        private void showCreatingGamePrompt()
        {
            // Subscribes before showing the prompt, so the next game list update closes it.
            CoreApplication.Instance.ScalableServerManager.LobbyWorkflow.LobbyGamesUpdated += onGameAdded;
            var prompt_data = new GenericPromptData("pvp.create.infotext", Array.Empty<iron.prompt.data.PromptButton>());
            creatingGamePrompt   = new client.prompt.prompts.GenericPrompt(new solnerex.core.data.composition.DataComposition(prompt_data), new[] { "GenericPromptTextOnly" });
            CommandUtil.Execute(new client.prompt.commands.DisplayIronPrompt(IronModalScope.Dialog, creatingGamePrompt));
        }
        
        private void onGameAdded(System.Collections.Generic.IList<GameDetails> gameList)
        {
            // Unsubscribes on the first update, whether or not it contains the new game, then
            // resolves the prompt with -1 and clears it.
            CoreApplication.Instance.ScalableServerManager.LobbyWorkflow.LobbyGamesUpdated -= onGameAdded;
            if (creatingGamePrompt != null)
            {
                creatingGamePrompt.Resolve(-1);
                creatingGamePrompt = null;
            }
        }
    }
}
