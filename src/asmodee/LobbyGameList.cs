/*
 * Keeps the online lobby's game list on screen from two sources: open lobby games pushed by the
 * lobby workflow, and the local player's current games fetched from the general workflow. The
 * current games are fetched at once on enable, every 10 seconds after that, and again after
 * friend-game creation, invitation answers and forfeits. Each game is a DataComposition holding a
 * details component and a players component, kept by game id in one of two dictionaries. After
 * each update, ids missing from the latest report are pruned through a shared stale-id set, and
 * pooled renderers are rebound. The class also asks the server to start lobby games the local
 * player heads once enough humans are in, launches current games that switch to playing, and
 * routes joins through a game limit and a house-availability check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AsmodeeNet.Analytics;
using AsmodeeNet.Foundation;
using AsmodeeNet.Localization;
using AsmodeeNet.Network.ScalableServer;
using AsmodeeNet.Network.ScalableServer.Workflows;
using com.daysofwonder.async;
using solnerex.core;
using solnerex.core.animation;
using solnerex.core.commands;
using solnerex.core.data.composition;
using gamelib.match.commands;
using IronCanis.networking.protobuf;
using Google.Protobuf;
using iron.asmodee.analytics;
using iron.client.prompt;
using iron.client.prompt.commands;
using iron.client.prompt.prompts;
using iron.match.commands;
using iron.prompt.data;
using UnityEngine;

namespace iron.asmodee
{
    public class LobbyGameList : MonoBehaviour
    {
        /// <summary>
        /// Prefab cloned once per displayed game; clones are parented to this object's transform
        /// and pooled in instantiatedRenderers.
        /// </summary>
        [SerializeField] private SubscriptionProvider gameTemplate;

        /// <summary>
        /// Limit on games the local player is in, counting both dictionaries; reaching it blocks
        /// joins, e.g. 15 games gives 15 &gt;= 15, so the limit applies.
        /// </summary>
        private const int MaxGames = 15;
        
        /// <summary>
        /// Open lobby games from the most recent LobbyGamesUpdated list; games absent from a later
        /// list are removed.
        /// </summary>
        private readonly Dictionary<long, DataComposition> lobbyCompositions = new Dictionary<long, DataComposition>();
        /// <summary>
        /// Current games whose status is init-approved, playing or paused, excluding those the
        /// local player forfeited or timed out of.
        /// </summary>
        private readonly Dictionary<long, DataComposition> inProgressCompositions = new Dictionary<long, DataComposition>();
        /// <summary>
        /// Scratch set used by both update methods: filled with all known ids, emptied of each id
        /// seen in the report, used to delete the leftovers, then cleared.
        /// </summary>
        private readonly HashSet<long> staleGames = new HashSet<long>();
        /// <summary>
        /// Pool that only grows; entry i shows the i-th composition, with in-progress games listed
        /// before lobby games.
        /// </summary>
        private readonly List<SubscriptionProvider> instantiatedRenderers = new List<SubscriptionProvider>();
        
        /// <summary>
        /// Pending non-watcher join: set by JoinGame and showJoiningGamePrompt, consumed by
        /// onGameListReceived; a second join before the list arrives overwrites the first.
        /// </summary>
        private GenericPrompt joiningGamePrompt;
        private JoinGameData joinGameData;
        /// <summary>
        /// Fired with "NotAuthenticated" when the OK prompt shown on an unauthenticated enable is
        /// confirmed.
        /// </summary>
        [SerializeField] private TriggeredEvents returnToLobby;

        /// <summary>
        /// Returns a fresh list of lobby games only; in-progress games are not included.
        /// </summary>
        public List<DataComposition> LobbyGamesData => lobbyCompositions.Values.ToList();

        private void OnEnable()
        {
            // Without authentication nothing is subscribed and no polling starts; the OK prompt's
            // callback leaves through returnToLobby.
            if (CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.AuthenticationState != AuthenticationState.AUTHENTICATED)
            {
                CommandUtil.Execute(new ShowOkPrompt("prompts.asmodee.notAuthenticated", false, returnToMainMenu));
                return;
            }
            
            CoreApplication.Instance.ScalableServerManager.LobbyWorkflow.LobbyGamesUpdated += updateGameList;
            CoreApplication.Instance.ScalableServerManager.LobbyWorkflow.NewPlayer += playerJoinedGame;
            CoreApplication.Instance.ScalableServerManager.ServerConnection.GameCreatedRequestReceived += onGameCreated;
            CoreApplication.Instance.ScalableServerManager.ServerConnection.InvitationAnsweredRequestReceived += receivedInvitationAnswered;
            // Immediate fetch; InvokeRepeating then calls Refresh after 10 seconds and every 10
            // seconds after that. Refresh is looked up by its string name, so renaming it stops
            // the polling without any error.
            CoreApplication.Instance.ScalableServerManager.GeneralWorkflow.GetCurrentGamesInformation(currentGamesCallback);
            InvokeRepeating("Refresh", 10, 10);
        }

        private void returnToMainMenu()
        {
            returnToLobby.FireEvents("NotAuthenticated");
        }

        private void OnDisable()
        {
            // Guarded so disabling does not throw when the application, its server manager or a
            // workflow is null.
            if (CoreApplication.Instance != null && CoreApplication.Instance.ScalableServerManager != null)
            {
                if (CoreApplication.Instance.ScalableServerManager.LobbyWorkflow != null)
                {
                    CoreApplication.Instance.ScalableServerManager.LobbyWorkflow.LobbyGamesUpdated -= updateGameList;
                    CoreApplication.Instance.ScalableServerManager.LobbyWorkflow.NewPlayer -= playerJoinedGame;
                }

                if (CoreApplication.Instance.ScalableServerManager.ServerConnection != null)
                {
                    CoreApplication.Instance.ScalableServerManager.ServerConnection.GameCreatedRequestReceived -= onGameCreated;
                    CoreApplication.Instance.ScalableServerManager.ServerConnection.InvitationAnsweredRequestReceived -= receivedInvitationAnswered;
                }
            }
            
            // Runs even when the unsubscribe block was skipped, so polling always stops on
            // disable.
            CancelInvoke("Refresh");
        }

        public void Refresh()
        {
            CoreApplication.Instance.ScalableServerManager.GeneralWorkflow.GetCurrentGamesInformation(currentGamesCallback);
        }

        /// <summary>
        /// Rebuilds inProgressCompositions from the server's current-games report. On an error code
        /// the list and renderers stay as they were and nothing starts. The local player's WWW id
        /// is read before the error check, so an authenticated player is required.
        /// </summary>
        private void currentGamesCallback(ErrorCode? errorCode, List<StatusReport> currentGames)
        {
            StatusReport toStart = null;
            int localPlayerWWWId = CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.AuthenticatedPlayer.WWWId;
            if (errorCode == null || errorCode == ErrorCode.ErrorNoError)
            {
                // Every known id starts out stale; each qualifying report removes its own id.
                // Games reported with other statuses, or not reported at all, stay stale and are
                // removed below.
                staleGames.UnionWith(inProgressCompositions.Keys);
                foreach (StatusReport report in currentGames)
                {
                    Debug.Log($"currentGamesCallback {report.GameId}");
                    if (report.Status == GameStatus.StatusInitApproved || report.Status == GameStatus.StatusPlaying ||
                        report.Status == GameStatus.StatusPaused)
                    {
                        staleGames.Remove(report.GameId);
                        bool gameForfeited = false;
                        // The local player is matched by WWW id, but Forfeiters holds per-game
                        // player Ids, so the local player's Id is what gets looked up.
                        foreach (com.daysofwonder.Player player in report.Players)
                        {
                            if (player.WWWId == localPlayerWWWId && report.Forfeiters.Contains(player.Id))
                            {
                                gameForfeited = true;
                                break;
                            }
                        }

                        bool localPlayerTimedOut = false;
                        // Null when the local player is not among the report's players; the
                        // timeout check is then skipped.
                        int? localId = report.Players.FirstOrDefault(a => a.WWWId == localPlayerWWWId)?.Id;
                        if (localId != null)
                        {
                            foreach (int timedOutPlayerId in report.TimedOutPlayers)
                            {
                                if (localId.Value == timedOutPlayerId)
                                {
                                    localPlayerTimedOut = true;
                                    break;
                                }
                            }
                        }

                        // A forfeited or timed-out game is dropped from the list even though its
                        // status is still active.
                        if (gameForfeited || localPlayerTimedOut)
                        {
                            inProgressCompositions.Remove(report.GameId);
                        }
                        else if (!inProgressCompositions.TryGetValue(report.GameId, out DataComposition gameComposition))
                        {
                            gameComposition = new DataComposition();
                            inProgressCompositions.Add(report.GameId, gameComposition);
                            // The third argument marks the game as running (playing) at the
                            // moment it is first seen.
                            gameComposition.Add(new GameDetailsComponent(report.GameId, report.Configuration, report.Status == GameStatus.StatusPlaying));
                            gameComposition.Add(new GamePlayersComponent(report, report.Players.ToList(),
                                report.ActivePlayer));
                        }
                        else
                        {
                            // Must run before UpdateWith below, which passes in the new playing
                            // flag and would hide the transition.
                            if (!gameComposition.GetOne<GameDetailsComponent>().InProgress && report.Invitation == null &&
                                report.Status == GameStatus.StatusPlaying)
                            {
                                // Only one game can start per report; if several switch to
                                // playing, the last one in the report wins.
                                toStart = report;
                            }
                            
                            gameComposition.GetOne<GameDetailsComponent>()
                                .UpdateWith(report.GameId, report.Configuration, (report.Status == GameStatus.StatusPlaying));
                            gameComposition.GetOne<GamePlayersComponent>().UpdateWith(report, report.Players.ToList());
                        }
                    }
                }

                foreach (long staleGameId in staleGames)
                {
                    inProgressCompositions.Remove(staleGameId);
                }
                staleGames.Clear();
                updateRenderers();
            }

            // Runs after the renderers are rebound; toStart can only be set in the success branch.
            if (toStart != null)
            {
                CommandUtil.Execute(new StartOnlineMatch(toStart.GameId, toStart.Players.ToList(), false, toStart.Configuration, toStart.UserData));
            }
        }

        /// <summary>
        /// Refreshes a lobby game when a player joins it; ids not already in lobbyCompositions are
        /// ignored rather than added.
        /// </summary>
        private void playerJoinedGame(GameDetails gameDetails, int playerId)
        {
            Debug.Log($"Player {playerId} joined game {gameDetails.GameId}");
            if (lobbyCompositions.TryGetValue(gameDetails.GameId, out DataComposition gameComposition))
            {
                gameComposition.GetOne<GameDetailsComponent>()
                    .UpdateWith(gameDetails.GameId, gameDetails.Configuration);
                gameComposition.GetOne<GamePlayersComponent>().UpdateWith(gameDetails.Configuration, gameDetails.Players.ToList(), gameDetails.UserData);
                if (shouldStartGame(gameComposition, gameDetails))
                {
                    Debug.Log("Starting game early to include AI");
                    // Analytics records the start right away, without waiting for the server's
                    // answer; startGameCallback only logs the outcome.
                    CoreApplication.Instance.ScalableServerManager.LobbyWorkflow.StartGame(
                        startGameCallback, gameDetails.GameId, allowTimeOut: true, gameDetails.Configuration.Data.ToByteArray());
                    Finder.FindOrThrow<TableAnalyticsManager>().GameStarted(gameDetails.GameId);
                }
            }
        }

        /// <summary>
        /// Errors are only logged; the player sees no prompt if the start is refused.
        /// </summary>
        private void startGameCallback(ErrorCode? error, LobbyStartGameDeniedRequest.Types.StartError? startError, GameDetails gameDetails)
        {
            Debug.Log($"startGameCallback error: {error ?? ErrorCode.ErrorNoError}, startError: {startError?.ToString() ?? "None"}");
        }

        /// <summary>
        /// Treats gameList as the full set of lobby games: entries not in it are removed, new ones
        /// are created, known ones are updated.
        /// </summary>
        private void updateGameList(IList<GameDetails> gameList)
        {
            staleGames.UnionWith(lobbyCompositions.Keys);
            foreach (GameDetails gameDetails in gameList)
            {
                staleGames.Remove(gameDetails.GameId);
                Debug.Log($"GameID: {gameDetails.GameId}, name: {gameDetails.Configuration.Name}, players: {Utils.StringUtil.JoinString(gameDetails.Players.Select(player => player.Name), ", ")}");
                if (!lobbyCompositions.TryGetValue(gameDetails.GameId, out DataComposition gameComposition))
                {
                    gameComposition = new DataComposition();
                    lobbyCompositions.Add(gameDetails.GameId, gameComposition);
                    // Lobby games are always created with the in-progress flag false.
                    gameComposition.Add(new GameDetailsComponent(gameDetails.GameId, gameDetails.Configuration, false));
                    gameComposition.Add(new GamePlayersComponent(gameDetails));
                    if (shouldStartGame(gameComposition, gameDetails))
                    {
                        CoreApplication.Instance.ScalableServerManager.LobbyWorkflow.StartGame(
                            startGameCallback, gameDetails.GameId, allowTimeOut: true, gameDetails.Configuration.Data.ToByteArray());
                        Finder.FindOrThrow<TableAnalyticsManager>().GameStarted(gameDetails.GameId);
                    }
                }
                else
                {
                    gameComposition.GetOne<GameDetailsComponent>()
                        .UpdateWith(gameDetails.GameId, gameDetails.Configuration);
                    gameComposition.GetOne<GamePlayersComponent>().UpdateWith(gameDetails.Configuration, gameDetails.Players.ToList(), gameDetails.UserData);
                    // The start check also runs for games already known, so StartGame is sent
                    // again on each list update while the condition still holds.
                    if (shouldStartGame(gameComposition, gameDetails))
                    {
                        CoreApplication.Instance.ScalableServerManager.LobbyWorkflow.StartGame(
                            startGameCallback, gameDetails.GameId, allowTimeOut: true, gameDetails.Configuration.Data.ToByteArray());
                        Finder.FindOrThrow<TableAnalyticsManager>().GameStarted(gameDetails.GameId);
                    }
                }
            }

            foreach (long staleGameId in staleGames)
            {
                lobbyCompositions.Remove(staleGameId);
            }
            staleGames.Clear();
            updateRenderers();
        }

        /// <summary>
        /// True only when the local player is in the game and is Players[0], and the humans fill
        /// every non-AI seat. Example: MaxPlayers 6 with 2 AI players in the parsed configuration
        /// starts at 4 or more players.
        /// </summary>
        private bool shouldStartGame(DataComposition gameComposition, GameDetails gameDetails)
        {
            if (gameComposition.GetOne<GamePlayersComponent>().LocalPlayerInGame &&
                gameDetails.Players[0].WWWId == CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.AuthenticatedPlayer.WWWId)
            {
                IronGameConfiguration configProtobuf = IronGameConfiguration.Parser.ParseFrom(gameDetails.Configuration.Data);
                if (gameDetails.Players.Count >= gameDetails.Configuration.MaxPlayers - configProtobuf.AiPlayers.Count)
                {
                    return true;
                }
            }
            return false;
        }

        private void updateRenderers()
        {
            // Grows the pool to the total game count; surplus renderers are kept for later reuse.
            int compositionCount = inProgressCompositions.Count + lobbyCompositions.Count;
            while (instantiatedRenderers.Count < compositionCount)
            {
                instantiatedRenderers.Add(Instantiate(gameTemplate, transform, false));
            }

            int activeCount = 0;
            // Order within each dictionary follows its enumeration order.
            foreach (DataComposition composition in inProgressCompositions.Values.Concat(lobbyCompositions.Values))
            {
                instantiatedRenderers[activeCount].gameObject.SetActive(true);
                instantiatedRenderers[activeCount].Data = composition;
                activeCount++;
            }
            // Unused renderers are only deactivated; they keep their last Data.
            for (int i = activeCount; i < instantiatedRenderers.Count; i++)
            {
                instantiatedRenderers[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Join arguments saved while waiting for a fresh lobby list to check house availability.
        /// </summary>
        private class JoinGameData
        {
            public long GameId;
            public byte[] UserData;
            public string Password;
        }

        /// <summary>
        /// Joins a game along one of three paths: enter a game already in progress, join directly
        /// (watcher or no user data), or check the house against a fresh lobby list first.
        /// </summary>
        public void JoinGame(long gameId, string password = "", byte[] userData = null)
        {
            // Entering a game already in progress skips the game limit and any server join; the
            // match starts with a null configuration and the stored pregame data.
            if (inProgressCompositions.TryGetValue(gameId, out DataComposition gameComposition))
            {
                // Try to join while game in progress so enter the game
                CommandUtil.Execute(new StartOnlineMatch(
                    gameComposition.GetOne<GameDetailsComponent>().GameId, gameComposition.GetOne<GamePlayersComponent>().Players.ToList(),
                    true, null, gameComposition.GetOne<GamePlayersComponent>().PlayerPregameData));
                return;
            }

            // IsOverGameLimit shows its own prompt when the limit is reached, so nothing more is
            // done here.
            if (!IsOverGameLimit())
            {
                if (userData != null)
                {
                    // userData is parsed as an IronHumanPlayer; watchers join at once because they
                    // claim no house.
                    if (IronHumanPlayer.Parser.ParseFrom(userData).House == House.Watcher)
                    {
                        CoreApplication.Instance.ScalableServerManager.LobbyWorkflow.JoinGame(joinGameCallback, gameId, password, userData);
                    }
                    else
                    {
                        joinGameData = new JoinGameData()
                        {
                            GameId = gameId,
                            Password = password,
                            UserData = userData
                        };
                        showJoiningGamePrompt();
                    }
                }
                else
                {
                    // With no user data there is no house to check, so the join is sent straight
                    // away.
                    CoreApplication.Instance.ScalableServerManager.LobbyWorkflow.JoinGame(joinGameCallback, gameId, password, userData);
                }
            }
        }

        /// <summary>
        /// Shows a waiting prompt and defers the join to the next LobbyGamesUpdated event; the
        /// prompt stays open until that event fires. While enabled, updateGameList runs on the same
        /// event.
        /// </summary>
        private void showJoiningGamePrompt()
        {
            CoreApplication.Instance.ScalableServerManager.LobbyWorkflow.LobbyGamesUpdated += onGameListReceived;

            GenericPromptData promptData = new GenericPromptData("lobby.joining");
            joiningGamePrompt = new GenericPrompt(new DataComposition(promptData), new []{ "GenericPromptTextOnly" });
            CommandUtil.Execute(new DisplayIronPrompt(IronModalScope.Dialog, joiningGamePrompt));
        }

        /// <summary>
        /// If the game is no longer in the list, the prompt is closed, an error is shown and no join is sent.
        /// </summary>
        private void onGameListReceived(IList<GameDetails> gameDetails)
        {
            // Unsubscribes first, so the check runs for exactly one list.
            CoreApplication.Instance.ScalableServerManager.LobbyWorkflow.LobbyGamesUpdated -= onGameListReceived;

            GameDetails details = null;
            foreach (GameDetails gd in gameDetails)
            {
                if (gd.GameId == joinGameData.GameId)
                {
                    details = gd;
                    break;
                }
            }
            if (details != null)
            {
                // The join is refused when any player already in the game has the same house in
                // their pregame data.
                House localPlayerHouse = IronHumanPlayer.Parser.ParseFrom(joinGameData.UserData).House;
                foreach (PlayerPregameData pregameData in details.UserData)
                {
                    House playerHouse = IronHumanPlayer.Parser.ParseFrom(pregameData.Data).House;
                    if (localPlayerHouse == playerHouse)
                    {
                        // Every branch resolves the prompt with -1 and clears the reference before
                        // going on.
                        joiningGamePrompt.Resolve(-1);
                        joiningGamePrompt = null;
                        displayErrorMessage("lobby.houseTaken");
                        return;
                    }
                }

                joiningGamePrompt.Resolve(-1);
                joiningGamePrompt = null;
                CoreApplication.Instance.ScalableServerManager.LobbyWorkflow.JoinGame(joinGameCallback, joinGameData.GameId, joinGameData.Password, joinGameData.UserData);
            }
            else
            {
                joiningGamePrompt.Resolve(-1);
                joiningGamePrompt = null;
                displayErrorMessage("match.prompt.unknownGame");
            }
        }

        /// <summary>
        /// Turns join refusals into localized error prompts; join errors not listed here show
        /// nothing.
        /// </summary>
        private static void joinGameCallback(ErrorCode? errorCode, LobbyJoinDeniedRequest.Types.JoinError? joinError,
            GameDetails gameDetails)
        {
            if (joinError != null)
            {
                switch (joinError)
                {
                    case LobbyJoinDeniedRequest.Types.JoinError.KarmaTooLow:
                        displayErrorMessage("match.prompt.karmaError");
                        break;
                    
                    case LobbyJoinDeniedRequest.Types.JoinError.RankTooLow:
                    case LobbyJoinDeniedRequest.Types.JoinError.RankTooHigh:
                        displayErrorMessage("match.prompt.rankError");
                        break;
                    
                    case LobbyJoinDeniedRequest.Types.JoinError.WrongPassword:
                        displayErrorMessage("match.prompt.wrongPassword");
                        break;
                    
                    case LobbyJoinDeniedRequest.Types.JoinError.GameIdNonexistent:
                        displayErrorMessage("match.prompt.unknownGame");
                        break;
                    
                    case LobbyJoinDeniedRequest.Types.JoinError.ServerError:
                        displayErrorMessage("prompts.pvp.joinGeneric");
                        break;
                }
            }
            Debug.Log($"LobbyManager.createGameCallback. ErrorCode: {errorCode ?? ErrorCode.ErrorNoError}, JoinError: {joinError?.ToString() ?? "None"} GameId: {gameDetails?.GameId}");
            
            // Table start analytics is recorded on every callback, refused joins included.
            Finder.FindOrThrow<TableAnalyticsManager>().TableStart(gameDetails, AsmodeeNet.Analytics.TABLE_START.launch_method.forcejoincrossplay);
        }

        public void ForfeitFriendGame(long gameId)
        {
            // The callback refreshes current games whatever the result, and currentGamesCallback
            // drops games the local player forfeited.
            CoreApplication.Instance.ScalableServerManager.GameWorkflow.GameForfeit(forfeitGameCallback, gameId);
        }

        public void AnswerFriendMatchInvite(long gameId, bool accepted, byte[] userData = null)
        {
            // No refresh here; the list updates when the server's invitation-answered message
            // triggers receivedInvitationAnswered.
            CoreApplication.Instance.ScalableServerManager.ServerConnection.SendAnswerInvitationRequest(gameId, accepted, userData);
        }

        public void LeaveGame(long gameId)
        {
            // Errors are only logged; the lobby list changes only when the server sends a new one.
            CoreApplication.Instance.ScalableServerManager.LobbyWorkflow.LeaveGame(leaveGameCallback, gameId);
        }
        
        private static void leaveGameCallback(ErrorCode? errorCode, GameDetails gameDetails)
        {
            if (errorCode != null && errorCode != ErrorCode.ErrorNoError)
            {
                Debug.Log($"LobbyManager.leaveGameCallback. ErrorCode: {errorCode}, GameId: {gameDetails?.GameId}");
            }
        }
        
        private void forfeitGameCallback(ErrorCode? errorCode, bool? success)
        {
            CoreApplication.Instance.ScalableServerManager.GeneralWorkflow.GetCurrentGamesInformation(currentGamesCallback);
        }
        
        /// <summary>
        /// Shows a dialog with the localized message and a single OK button whose action does
        /// nothing.
        /// </summary>
        private static void displayErrorMessage(string locKey)
        {
            PromptButton buttonData = new PromptButton("generic.ok", () =>
            {
            });
            GenericPromptData prompt = new GenericPromptData(locKey, buttonData);
            GenericPrompt displayWindow = new GenericPrompt(new DataComposition(prompt), new []{"GenericPrompt"});
            CommandUtil.Execute(new DisplayIronPrompt(IronModalScope.Dialog, displayWindow));
        }

        private void onGameCreated(GameCreatedRequest request, long packetId)
        {
            // Only games created with an inviter (InvitedBy above 0) trigger a refresh of current
            // games.
            if (request.InvitedBy > 0)
            {
                Debug.Log($"Friend game created by {request.InvitedBy}, gameId {request.Details.GameId}, updating games");
                CoreApplication.Instance.ScalableServerManager.GeneralWorkflow.GetCurrentGamesInformation(currentGamesCallback);
            }
        }

        private void receivedInvitationAnswered(InvitationAnsweredRequest request, long packetId)
        {
            CoreApplication.Instance.ScalableServerManager.GeneralWorkflow.GetCurrentGamesInformation(currentGamesCallback);
        }

        /// <summary>
        /// Has a side effect: shows the too-many-games prompt when the limit is reached. Use
        /// GetGameCountForLocalPlayer to check the count without a prompt.
        /// </summary>
        public bool IsOverGameLimit()
        {
            bool isOverLimit = GetGameCountForLocalPlayer() >= MaxGames;
            if (isOverLimit)
            {
                showOverGameLimitPrompt();
            }
            return isOverLimit;
        }
        private void showOverGameLimitPrompt()
        {
            CommandUtil.Execute(new ShowOkPrompt("prompts.illegal.tooManyGames"));
        }

        /// <summary>
        /// Counts only games whose players component marks the local player as present; open lobby
        /// games the player has not joined are not counted.
        /// </summary>
        public int GetGameCountForLocalPlayer()
        {
            int gameCount = 0;

            foreach (KeyValuePair<long, DataComposition> kvp in inProgressCompositions)
            {
                if (kvp.Value.GetOne<GamePlayersComponent>().LocalPlayerInGame)
                {
                    gameCount++;
                }
            }

            foreach (KeyValuePair<long, DataComposition> kvp in lobbyCompositions)
            {
                if (kvp.Value.GetOne<GamePlayersComponent>().LocalPlayerInGame)
                {
                    gameCount++;
                }
            }
            
            return gameCount;
        }
    }
}
