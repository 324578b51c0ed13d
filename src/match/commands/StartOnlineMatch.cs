/*
 * Builds the start data for an online match and then loads and plays it. On a reconnect it first
 * waits for authentication and a server connection. It then reads the game configuration from a
 * status report event and the player list from a game-information callback. A fresh start uses the
 * configuration and players passed in. Next it adds AI and human player entries and replaces the
 * persistent match root object. It then loads the scenario, waits for the match to initialize and
 * plays it. A timeout while waiting ends the coroutine quietly without starting a match.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AsmodeeNet.Foundation;
using AsmodeeNet.Network.ScalableServer;
using Canis;
using Canis.utils.ids;
using com.daysofwonder;
using com.daysofwonder.@async;
using cutscenes;
using solnerex.core;
using solnerex.core.commands;
using Google.Protobuf.Collections;
using IronCanis.data;
using IronCanis.match;
using IronCanis.networking.protobuf;
using iron.match.online;
using iron.match.util;
using iron.prefs;
using iron.util;
using UnityEngine;
using Utils;
using Random = UnityEngine.Random;

namespace iron.match.commands
{
    public class StartOnlineMatch : Command
    {
        /// <summary>
        /// This id also seeds every random roll in the match, through randomSeed.
        /// </summary>
        private readonly long gameId;
        private readonly GameConfiguration gameConfiguration;
        private readonly bool isReconnect;
        private readonly IEnumerable<PlayerPregameData> playerPregameData;
        private readonly string loadingText;
        /// <summary>
        /// When this is not null, it is copied into the init data as the match's action snapshot.
        /// </summary>
        private readonly RepeatedField<string> gameActionsSnapshot;
        
        /// <summary>
        /// Both timeouts are in seconds and are measured by adding up Time.deltaTime each frame, so
        /// they count frame time, not wall-clock time.
        /// </summary>
        private const float ConfigRequestTimeout = 60f;
        private const float MatchInitializationTimeout = 10f;
        
        /// <summary>
        /// This field is not readonly because a reconnect replaces it with the player list from the
        /// game-information response.
        /// </summary>
        private List<Player> players;
        
        /// <summary>
        /// When isReconnect is false, players and gameConfiguration must be supplied. Both are read
        /// without null checks later in execute.
        /// </summary>
        public StartOnlineMatch(long gameId, List<Player> players = null, bool isReconnect = true, GameConfiguration gameConfiguration = null, IEnumerable<PlayerPregameData> playerPregameData = null, string loadingText = null, RepeatedField<string> gameActionsSnapshot = null)
        {
            this.gameId = gameId;
            this.players = players;
            this.isReconnect = isReconnect;
            this.gameConfiguration = gameConfiguration;
            this.playerPregameData = playerPregameData;
            this.loadingText = loadingText;
            this.gameActionsSnapshot = gameActionsSnapshot;
        }
        
        protected override IEnumerator execute()
        {
            // These three locals are filled by the local callbacks declared inside the reconnect
            // branch. The wait loops below poll them frame by frame.
            GameConfiguration gameConfig = null;
            IEnumerable<IronHumanPlayer> joinedHumanPlayers = null;
            IEnumerable<IronAIPlayer> configuredAiPlayers = null;

            if (isReconnect)
            {
                ServerConnection serverConnection = CoreApplication.Instance.ScalableServerManager.ServerConnection;
                // The handler is attached before the request is sent, so the response can't arrive
                // before anyone is listening.
                serverConnection.GameStatusReportRequestReceived += onGameStatusReportRequestReceived;
                bool receivedInvalidReports = false;

                float t;
                // Authentication is retried about once a second until it succeeds. This loop has
                // no timeout.
                while (CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.AuthenticationState != AuthenticationState.Authenticated)
                {
                    Debug.Log("auth state: " + CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.AuthenticationState);
                    CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.AuthenticateUser();
                    t = 0f;
                    while (t < 1f)
                    {
                        t += Time.deltaTime;
                        yield return null;
                    }
                }

                // The connection is retried the same way, once a second and with no limit, until
                // it reports Connected.
                while (CoreApplication.Instance.ScalableServerManager.ServerConnection.ConnectionState != ConnectionState.Connected)
                {
                    Debug.Log("not connected: " + CoreApplication.Instance.ScalableServerManager.ServerConnection.ConnectionState + ", trying reconnect");
                    CoreApplication.Instance.ScalableServerManager.ServerConnection.Reconnect();
                    t = 0f;
                    while (t < 1f)
                    {
                        t += Time.deltaTime;
                        yield return null;
                    }
                }
                
                Debug.Log("getting game details...");
                // The reply to this request comes back through the GameStatusReportRequestReceived
                // handler, which sets gameConfig or flags an empty report.
                CoreApplication.Instance.ScalableServerManager.ServerConnection.SendWhatsNewPussycatRequest(gameId);
                
                t = 0f;
                // The loop stops waiting after ConfigRequestTimeout seconds or on an empty report.
                // Either case leaves the coroutine before any match object is created.
                while (gameConfig == null)
                {
                    t += Time.deltaTime;
                    if (t >= ConfigRequestTimeout || receivedInvalidReports)
                    {
                        yield break;
                    }
                    
                    yield return null;
                }
                
                bool gameInfoReceived = false;
                // This second request fills players, joinedHumanPlayers and configuredAiPlayers.
                // Those values are needed by the reconnect branches that follow.
                CoreApplication.Instance.ScalableServerManager.GeneralWorkflow.GetGameInformation(onGetGameInformationCompleted, gameId);
                
                t = 0f;
                while (!gameInfoReceived)
                {
                    t += Time.deltaTime;
                    if (t >= ConfigRequestTimeout)
                    {
                        yield break;
                    }
                    
                    yield return null;
                }

                void onGameStatusReportRequestReceived(GameStatusReportRequest request, long id)
                {
                    // The handler removes itself on its first call, so only the first status
                    // report is used, even if it was empty.
                    serverConnection.GameStatusReportRequestReceived -= onGameStatusReportRequestReceived;
                    if (CollectionUtil.IsEmpty(request.Reports))
                    {
                        receivedInvalidReports = true;
                        return;
                    }

                    // Only the first report's configuration is used, even when several arrive.
                    gameConfig = request.Reports.First().Configuration;
                }

                void onGetGameInformationCompleted(ErrorCode? errorCode, StatusReport statusReport)
                {
                    // The status data is parsed as game state to recover the human and AI player
                    // lists exactly as stored on the server.
                    IronGameState gameState = IronGameState.Parser.ParseFrom(statusReport.Data);
                    joinedHumanPlayers = gameState.Configuration.HumanPlayers;
                    configuredAiPlayers = gameState.Configuration.AiPlayers;
                    players = statusReport.Players.ToList();
                    gameInfoReceived = true;
                    Debug.Log("RGS joined human players: " + StringUtil.JoinString(joinedHumanPlayers, ", "));
                    Debug.Log("RGS configured AI players: " + StringUtil.JoinString(configuredAiPlayers, ", "));
                }
            }
            else
            {
                gameConfig = gameConfiguration;
            }

            // The local player is matched by WWWId against the authenticated account. If no entry
            // matches, the method throws instead of starting a match with no local seat.
            Player localPlayer = players.FirstOrDefault(x => x.WWWId == CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.AuthenticatedPlayer.WWWId);
            if(localPlayer == null)
            {
                throw new InvalidOperationException("Unable to find local player");
            }

            IronMatchInitData matchInitData = new IronMatchInitData(new GameID(gameId));
            // The cast keeps only the low 32 bits of the id, because C# conversions are unchecked
            // by default. Every client in the same game gets the same seed.
            matchInitData.randomSeed = (int)gameId;
            matchInitData.options["gameId"] = gameId.ToString();
            matchInitData.options["localPlayerId"] = localPlayer.Id.ToString();
            matchInitData.options["matchType"] = "Live";
            // Match options are stored as strings, so booleans and numbers are converted with
            // ToString here.
            matchInitData.options["player_clock"] = gameConfig.Timeout.ToString();
            matchInitData.options["private_match"] = gameConfig.Private.ToString();
            matchInitData.IsReconnect = isReconnect;
            matchInitData.IsLiveGame = gameConfig.GameMode == GameConfiguration.Types.GameMode.Live;
            if (gameActionsSnapshot != null)
            {
                matchInitData.GameActionsSnapshot = gameActionsSnapshot;
            }
            IronGameConfiguration ironGameConfiguration = IronGameConfiguration.Parser.ParseFrom(gameConfig.Data);
            
            matchInitData.TidesOfBattle = ironGameConfiguration.TidesOfBattle;
            // Each expansion flag is true only when ExpansionFlags equals that exact enum value.
            matchInitData.FeastForCrows = ironGameConfiguration.ExpansionFlags == IronGameConfiguration.Types.Expansions.FeastForCrows;
            matchInitData.DanceWithDragons = ironGameConfiguration.ExpansionFlags == IronGameConfiguration.Types.Expansions.DanceWithDragons;

            matchInitData.CreatedBy = ironGameConfiguration.CreatedBy;
            matchInitData.IsRanked = gameConfig.Rated;
            
            // Seeding UnityEngine.Random with the match seed makes the difficulty 3 rolls below
            // repeat on every client, as long as they run in the same order.
            Random.InitState(matchInitData.randomSeed);
            if (!isReconnect)
            {
                // AI account ids are numbered after the non-AI entries. With 6 players of which 2
                // are AI, the first AI gets id 5 and the second gets id 6.
                int accountId = players.Count - ironGameConfiguration.AiPlayers.Count + 1;
                foreach (IronAIPlayer aiPlayer in ironGameConfiguration.AiPlayers)
                {
                    IronAIPlayer.Types.Personality personality = IronAIPlayer.Types.Personality.Stably;
                    // This System.Random is seeded from the match seed and the AI account id, so
                    // personality rolls outside difficulty 3, trust and agreeableness are the same
                    // on every client. The difficulty 3 roll uses the seeded UnityEngine.Random.
                    System.Random personalityRange = new System.Random(matchInitData.randomSeed + accountId);
                    switch (aiPlayer.Difficulty)
                    {
                        case 3:
                            // Random.Range with integer bounds excludes the upper bound, so it
                            // returns 0 to 99. The values 0 to 24 choose the alternate
                            // personality.
                            if (Random.Range(0, 100) < 25) // 25% chance of Stewart
                            {
                                personality = IronAIPlayer.Types.Personality.Stewart;
                            }
                            break;
                        default:
                            // The roll 0 to 19 selects the first branch, 20 to 39 selects Prudent,
                            // and anything else keeps Stably. A roll of 37, for example, gives
                            // Prudent.
                            int rand = personalityRange.Next(100);
                            if (rand < 20) // 20% chance of Stewart
                            {
                                personality = IronAIPlayer.Types.Personality.Stewart;
                            }
                            else if (rand < 40) // 20% chance of Prudent
                            {
                                personality = IronAIPlayer.Types.Personality.Prudent;
                            }
                            else // 60% chance of Stably
                            {
                                personality = IronAIPlayer.Types.Personality.Stably;
                            }
                            break;
                    }
                    
                    // Without house selection, an AI starts with no house.
                    FamilyHouses startingHouse = ironGameConfiguration.IsHouseSelectionEnabled ? 
                        FamilyHouseUtil.GetFamilyHouseForProtobufHouse(aiPlayer.House) : FamilyHouses.none;
                    // A vassal AI is created with difficulty 0 whatever its configured difficulty.
                    // Trustworthiness and Agreeableness are drawn after any personality roll, so
                    // changing the order of Next calls would change the values on every client.
                    IronPlayerMatchInitData matchPlayerInitData = new IronPlayerMatchInitData(aiPlayer.Vassal ? 0 : aiPlayer.Difficulty,
                        new AccountID(accountId))
                    {
                         StartingHouse = startingHouse,
                         Personality = personality,
                         Trustworthiness = personalityRange.Next(8),	// 0 to 7
                         Agreeableness = personalityRange.Next(4) + 1	// 1 to 4
                    };
                    
                    matchInitData.AddIronPlayer(matchPlayerInitData);
                    
                    // The id increment must follow AddIronPlayer so each AI keeps the id it was
                    // created with.
                    accountId++;
                    Debug.Log($"Setting AI starting house for AI Player {accountId} to {startingHouse}. Is vassal: {aiPlayer.Vassal}");
                }
            }
            else
            {
                // On a reconnect, the AI values stored on the server are reused rather than rolled
                // again, so the AIs keep the personality, trust and agreeableness they started
                // with.
                foreach (IronAIPlayer aiPlayer in configuredAiPlayers)
                {
                    matchInitData.AddIronPlayer(new IronPlayerMatchInitData(aiPlayer.Vassal ? 0 : aiPlayer.Difficulty, 
                        new AccountID(aiPlayer.AccountId))
                    {
                        StartingHouse = FamilyHouseUtil.GetFamilyHouseForProtobufHouse(aiPlayer.House),
                        Personality = aiPlayer.Personality,
                        Trustworthiness = aiPlayer.Trustworthiness,
                        Agreeableness = aiPlayer.Agreeableness
                    });
                    Debug.Log($"Reconnect: Setting AI starting house for AI Player {aiPlayer.AccountId} to {FamilyHouseUtil.GetFamilyHouseForProtobufHouse(aiPlayer.House)}. Is vassal: {aiPlayer.Vassal}");
                }
            }

            // This list is filled only on a fresh start. It begins with the host's house so a
            // pregame choice can't take it.
            List<House> takenHouses = new List<House>();
            if (!isReconnect && ironGameConfiguration.IsHouseSelectionEnabled && ironGameConfiguration.HumanPlayers.Count > 0)
            {
                takenHouses.Add(ironGameConfiguration.HumanPlayers[0].House);
            }
            // Entries whose WWWId is 0 get no player data in this loop. The human entries are
            // added after all AI entries.
            foreach (Player player in players)
            {
                IronPlayerMatchInitData playerMatchInitData = null;
                if (player.WWWId != 0)
                {
                    FamilyHouses startingHouse = FamilyHouses.none;
                    if (ironGameConfiguration.IsHouseSelectionEnabled)
                    {    
                        if (!isReconnect)
                        {
                            // The host is the entry whose Id equals the configuration's
                            // FirstPlayer. The host always gets the first configured human's
                            // house.
                            if (player.Id == gameConfig.FirstPlayer)
                            {
                                startingHouse = FamilyHouseUtil.GetFamilyHouseForProtobufHouse(ironGameConfiguration.HumanPlayers[0].House);
                                Debug.Log($"Setting starting house for host player {player.Id} to {startingHouse}.");
                            }
                            else
                            {
                                House playerHouse = House.None;
                                if (!CollectionUtil.IsEmpty(playerPregameData))
                                {
                                    IEnumerable<IronHumanPlayer> ironHumanPlayers = playerPregameData.Select(a => IronHumanPlayer.Parser.ParseFrom(a.Data));
                                    if (!CollectionUtil.IsEmpty(ironHumanPlayers))
                                    {
                                        // A player with no matching pregame entry gets House.None,
                                        // which leaves their starting house empty.
                                        playerHouse = ironHumanPlayers.FirstOrDefault(p => p.PlayerId == player.WWWId)?.House ?? House.None;
                                        Debug.Log($"Setting starting house from PregameData for player {player.WWWId} to {playerHouse}.");
                                    }
                                }

                                if (playerHouse != House.None)
                                {
                                    // The first player to claim a house keeps it, and any later
                                    // duplicate gets no house. takenHouses starts with the host's
                                    // house, so the host's house is protected here.
                                    if (takenHouses.Contains(playerHouse))
                                    {
                                        if (player.WWWId == localPlayer.WWWId)
                                        {
                                            // Only the local player is shown the house-taken
                                            // prompt. It is queued for later display.
                                            Prefs.QueuedPlaymatPrompt.Set("prompts.pvp.houseAlreadyTaken");
                                        }
                                        startingHouse = FamilyHouseUtil.GetFamilyHouseForProtobufHouse(House.None);
                                        Debug.Log($"{playerHouse} already taken. Setting starting house to None for player {player.WWWId}.");
                                    }
                                    else
                                    {
                                        takenHouses.Add(playerHouse);
                                        startingHouse = FamilyHouseUtil.GetFamilyHouseForProtobufHouse(playerHouse);
                                        Debug.Log($"House not taken. Setting starting house to {startingHouse} for player {player.WWWId}.");
                                    }

                                }
                            }
                        }
                        else
                        {
                            // On a reconnect, the house is looked up by Id in the server's human
                            // player list. It falls back to None if the list is null or has no
                            // matching player.
                            startingHouse = FamilyHouseUtil.GetFamilyHouseForProtobufHouse(joinedHumanPlayers?.FirstOrDefault(a => a.PlayerId == player.Id)?.House ?? House.None);
                            Debug.Log($"Reconnect: Setting starting house to {startingHouse} for player {player.Id}.");
                        }
                    }
                    // Human players are identified by name and account Id, and their difficulty is
                    // not set.
                    playerMatchInitData = new IronPlayerMatchInitData(player.Name, new AccountID(player.Id))
                    {
                        StartingHouse = startingHouse,
                    };
                    matchInitData.AddIronPlayer(playerMatchInitData);
                }
            }
            
            
            
            // remove DoNotDestroyOnLoad object for this match
            if (Finder.TryFind<MatchPersistenceObject>(out var go))
            {
                // Unity destroys objects only at the end of the current frame, so the coroutine
                // waits one frame before creating the replacement root.
                GameObject.Destroy(go.gameObject);
                yield return null;
            }
            
            GameObject matchPersistenceObject = GameObject.Instantiate(new GameObject("PersistDuringMatch"));
            matchPersistenceObject.tag = "FastFind";
            matchPersistenceObject.AddComponent<MatchPersistenceObject>();
            // DontDestroyOnLoad keeps this root, along with the match instance and scenario
            // parented under it, alive across scene loads.
            GameObject.DontDestroyOnLoad(matchPersistenceObject);
            
            var ironOnlineMatchPrefab = Resources.Load<IronOnlineMatch>("Match/IronOnlineMatch");
            IronOnlineMatch matchInstance = GameObject.Instantiate(ironOnlineMatchPrefab, matchPersistenceObject.transform);
            
            LoadMatchScenarioCommand loadMatchScenarioCommand = new LoadMatchScenarioCommand(matchInitData, matchPersistenceObject.transform);
            // The nested command is stepped by hand, and each of its yielded values is passed on,
            // so its waits take effect inside this coroutine.
            while (loadMatchScenarioCommand.MoveNext())
            {
                yield return loadMatchScenarioCommand.Current;
            }

            ScenarioAction scenarioAction = null;
            if (loadMatchScenarioCommand.Scenario != null)
            {
                // scenarioAction stays null when no scenario was loaded, and it is passed to
                // InitMatch as null.
                scenarioAction = loadMatchScenarioCommand.Scenario.GetComponentInChildren<ScenarioActionGroupBase>();
            }
            // Only the local player's account is passed as a locally controlled account.
            matchInstance.InitMatch(matchInitData, new[] { new AccountID(localPlayer.Id) }, scenarioAction);
            
            float i = 0f;
            // The coroutine waits up to MatchInitializationTimeout seconds. If the match is still
            // not initialized, it exits without playing and leaves the match objects in place.
            while (!matchInstance.Initialized())
            {
                i += Time.deltaTime;
                if (i > MatchInitializationTimeout)
                {
                    yield break;
                }
                 
                yield return null;
            }
            
            // After play finishes, the game is left on the server unless the match is being
            // reloaded.
            yield return new PlayMatchCommand(matchInstance, loadingText: loadingText).Then(() =>
            {
                if (!matchInstance.Match.ReloadingMatch)
                {
                    CoreApplication.Instance.ScalableServerManager.GameWorkflow.LeaveGame(gameId);
                }
            });
        }
    }
}
