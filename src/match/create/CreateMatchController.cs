/*
 * Drives the match-creation screen. Unity UI events flip the expansion, vassal, house-selection
 * and live-game flags, keeping some in private fields and some in a CreateMatchDataComponent that
 * is shared through createMatchProvider. Every frame, the start button is enabled only while each
 * configurer reports ReadyToStart. Starting collects options from the IConfigureMatchOptions
 * configurers and checks player and vassal counts. It then builds either IronMatchInitData for an
 * offline skirmish, resuming a saved skirmish when its file exists, or a GameConfiguration
 * carrying a serialized IronGameConfiguration for the server. Online creation shows a waiting
 * prompt that closes on the next lobby games update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.daysofwonder.async;
using models.SharedData.min.protobuf;
using AsmodeeNet.Network.ScalableServer;
using AsmodeeNet.Analytics;
using AsmodeeNet.Foundation;
using AsmodeeNet.Foundation.Preferences;
using Canis;
using Canis.client.version;
using Canis.utils.localization;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Canis.client.match;
using Canis.match.action;
using Canis.match.event_;
using Canis.utils.ids;
using Canis.rng;
using SolnerexJson;
using gamelib.match.commands;
using GalaxyCSharp;
using IronCanis;
using IronCanis.data;
using IronCanis.data.model;
using IronCanis.exception;
using IronCanis.match;
using IronCanis.networking.protobuf;
using IronMultiplayer;
using Google.Protobuf;
using iron.asmodee;
using iron.asmodee.analytics;
using iron.client;
using iron.client.prompt;
using iron.client.prompt.commands;
using iron.client.prompt.prompts;
using iron.match.commands;
using iron.match.components;
using iron.match.create;
using iron.match.create.components;
using iron.match.util;
using iron.prefs;
using iron.prompt.data;
using iron.util;
using TMPro;
using solnerex.core.commands;
using solnerex.core.data.composition;
using solnerex.core.device;
using solnerex.core.fileio;
using solnerex.core.settings.playerPrefs;
using solnerex.core;
using Button = UnityEngine.UI.Button;

namespace iron.match.create
{
    /// <summary>
    /// Subclasses can replace Awake, Start, OnEnable, OnDisable, getConfigurers and
    /// onCreateMatchSuccess; CreatePhoneMatchController uses these hooks to split configuration
    /// across pages.
    /// </summary>
    public class CreateMatchController : MonoBehaviour
    {
        [SerializeField]
        protected Button startButton;

        [SerializeField]
        private SubscriptionProvider createMatchProvider;

        [SerializeField]
        private CreateGamePlayerList playerList;

        [SerializeField]
        private Toggle houseSelectionToggle;

        /// <summary>
        /// Readiness set checked by Update each frame; filled in Start from getConfigurers, and
        /// subclasses may reassign it.
        /// </summary>
        protected List<IConfigureMatchOptions> configurers;
        /// <summary>
        /// Holds the friend-game, vassal, expansion, house-selection and live-game state; created
        /// in Awake and exposed to other components through createMatchProvider.
        /// </summary>
        private CreateMatchDataComponent createMatchDataComponent;

        private bool tidesOfBattleEnabled;
        /// <summary>
        /// Feast for Crows and Dance with Dragons are toggled so that after either handler runs at
        /// most one of the two is true.
        /// </summary>
        private bool feastForCrowsEnabled;
        private bool danceWithDragonsEnabled;
        private bool houseSelectionEnabled;

        /// <summary>
        /// Waiting prompt shown after an online create request; onGameAdded resolves it and sets
        /// this back to null.
        /// </summary>
        private GenericPrompt creatingGamePrompt;

        /// <summary>
        /// Animator parameter id for the menu's On bool; onCreateMatchSuccess sets it false to hide
        /// the menu.
        /// </summary>
        private readonly int SHOW_MENU_HASH = Animator.StringToHash("On");

        [SerializeField]
        private Animator anim;

        protected virtual void Awake()
        {
            createMatchDataComponent = new CreateMatchDataComponent();
            // The component is wrapped in a DataComposition and handed to the provider, so
            // subscribers read the same instance this controller updates.
            createMatchProvider.Data = new DataComposition(createMatchDataComponent);

        }

        protected virtual void Start()
        {
            // Unity calls Start before the first Update, so configurers is populated before Update
            // iterates it.
            this.configurers = this.getConfigurers();
        }

        protected virtual void OnEnable()
        {
            // Attached on every enable and detached in OnDisable, so server errors are handled
            // only while the screen is active.
            CoreApplication.Instance.ScalableServerManager.ServerConnection.ErrorRequestReceived +=
                onErrorReceived;
        }

        protected virtual void OnDisable()
        {
            // The null-conditional chain lets teardown proceed when the application instance,
            // server manager or connection is no longer available.
            if (CoreApplication.Instance?.ScalableServerManager?.ServerConnection != null)
            {
                CoreApplication.Instance.ScalableServerManager.ServerConnection.ErrorRequestReceived -=
                    onErrorReceived;
            }
        }

        protected void tryShowOnlineMatchPrompt()
        {
            // Prompts only for online games and only while the preference is still set; the first
            // button clears that preference, so later calls skip the prompt.
            if (playerList.IsOnlineGame && Prefs.ShowOnlineInfoPrompt.Get())
            {
                var promptDontShow = new PromptButton("match.popup.dontshow",
                    () => { Prefs.ShowOnlineInfoPrompt.Set(false); });

                var promptOk = new PromptButton("generic.ok",
                    () =>
                    {
                        // Do Nothing
                    });

                var syncGameKey = L.LT("match.popup.sync");
                var asyncGameKey = L.LT("match.popup.async");
                var moreInfoKey = L.LT("match.popup.moreinfo");

                var promptTextNewLine = "\n\n";

                // The three localized paragraphs are joined with a blank line between each.
                var promptData = new GenericPromptData(syncGameKey + promptTextNewLine +
                                                       asyncGameKey + promptTextNewLine +
                                                       moreInfoKey, promptDontShow, promptOk);

                var prompt = new GenericPrompt(new DataComposition(promptData), "GenericPrompt");
                CommandUtil.Execute(new DisplayIronPrompt(IronModalScope.Dialog, prompt));
            }
        }

        protected virtual List<IConfigureMatchOptions> getConfigurers()
        {
            // Passing true includes inactive children, so configurers on hidden panels still count
            // toward readiness and still contribute options.
            return GetComponentsInChildren<IConfigureMatchOptions>(true).ToList();
        }
        
        public void Event_CreateGameOpened()
        {
            // Shows the online info prompt only for non-friend games outside the MOBILE display
            // mode; CreatePhoneMatchController calls the same check on reaching its last page.
            if (createMatchDataComponent.IsFriendGame == false && CoreApplication.Instance.Preferences.InterfaceDisplayMode != AsmodeeNet.Foundation.Preferences.DisplayMode.MOBILE)
            {
                tryShowOnlineMatchPrompt();
            }
        }

        public void Event_SetFriendsGame(bool friendsGame)
        {
            // This overload records the friend flag; a separate two-argument overload takes the
            // expansion flags.
            createMatchDataComponent.UpdateWith(friendsGame);

            // Online games force house selection on; assigning isOn on a Unity Toggle raises its
            // onValueChanged event when the value actually changes.
            if (playerList.IsOnlineGame)
            {
                houseSelectionToggle.isOn = true;
            }
        }

        public void Event_ToggleTidesOfBattle()
        {
            // Only flips the local flag, which is read when building either start request and is
            // not pushed to the data component.
            tidesOfBattleEnabled = !tidesOfBattleEnabled;
        }

        public void Event_ToggleVassals(bool value)
        {
            // Updates both the player list display and the shared data component.
            playerList.SetVassalsEnabled(value);

            createMatchDataComponent.Vassals = value;
        }

        public void Event_ToggleFeastForCrows()
        {
            feastForCrowsEnabled = !feastForCrowsEnabled;
            // Any press clears Dance with Dragons, keeping the two expansions exclusive: from both
            // false, one press gives FFC true and DWD false, and a second press gives both false.
            danceWithDragonsEnabled = false;

            createMatchDataComponent.UpdateWith(danceWithDragonsEnabled, feastForCrowsEnabled);

            if (feastForCrowsEnabled)
            {
                // Enabling an expansion makes the player list reset its vassals to the defaults.
                playerList.ReplaceVassalsWithDefaults();
            }
        }

        public void Event_ToggleDanceWithDragons()
        {
            danceWithDragonsEnabled = !danceWithDragonsEnabled;
            // Mirror of the Feast for Crows toggle: any press clears Feast for Crows.
            feastForCrowsEnabled = false;

            createMatchDataComponent.UpdateWith(danceWithDragonsEnabled, feastForCrowsEnabled);

            if (danceWithDragonsEnabled)
            {
                playerList.ReplaceVassalsWithDefaults();
            }
        }

        public void Event_ToggleHouseSelectionEnabled(bool value)
        {
            houseSelectionEnabled = value;
            createMatchDataComponent.UpdateHouseSelectionEnabled(houseSelectionEnabled);
        }

        public void Event_ToggleLiveGame(bool value)
        {
            createMatchDataComponent.UpdateIsLiveGame(value);
        }

        private void Update()
        {
            // Starts true and drops to false at the first configurer that is not ready; null
            // entries are skipped.
            var readyToStart = true;

            foreach (var configurer in configurers)
            {
                if (configurer != null && configurer.ReadyToStart == false)
                {
                    readyToStart = false;
                    break;
                }
            }

            startButton.interactable = readyToStart;
        }

        public void StartSkirmishMatch()
        {
            // Mutes the Summon audio category as the match starts.
            AudioController.SetCategoryVolume("Summon", 0);

            // A fresh random non-negative int becomes the game id; it is replaced when a save file
            // is resumed.
            var matchInitData = new IronMatchInitData(new GameID(new System.Random().Next()));

            //get account ID
            AccountID accountId;
            // Players who have joined the server queue use their WWW id; otherwise the account id
            // is the hash code of the device identifier.
            if (CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.AuthenticationState ==
                AuthenticationState.JoinedQueue)
            {
                accountId = new AccountID(CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow
                    .AuthenticatedPlayer.WWWId);
            }
            else
            {
                accountId = new AccountID(DeviceUniqueIdentifier.ID.GetHashCode());
            }

            //get player name
            var playerName = CoreApplication.Instance.OAuthGate.UserDetails?.LoginName ??
                             L.LT("generic.defaultPlayerName");

            // An existing skirmish save is resumed instead of reading the UI. The raw bytes are
            // passed on as state and also parsed to rebuild the players and options.
            if (SOLNEREXFileIO.File.Exists(IronPaths.SkirmishSavePath))
            {
                var bytes = System.IO.File.ReadAllBytes(IronPaths.SkirmishSavePath);
                matchInitData.ironGameState = bytes;

                //get players and vassals
                var gameConfig = IronGameState.Parser.ParseFrom(bytes);

                matchInitData.IsReconnect = true;

                // The game id comes from the save, and the seed is that id cast to int, as in the
                // new-game branch.
                matchInitData.gameID = new GameID(gameConfig.GameId);
                matchInitData.randomSeed = (int) matchInitData.gameID._ID;

                var humanPlayer = new IronPlayerMatchInitData(playerName, accountId);
                matchInitData.AddIronPlayer(humanPlayer);

                // Each saved AI, vassals included, is re-created with its stored difficulty,
                // account id, house, personality and traits.
                foreach (var ai in gameConfig.Configuration.AiPlayers)
                {
                    var ironPlayer = new IronPlayerMatchInitData(ai.Difficulty, new AccountID(ai.AccountId))
                    {
                        Personality = ai.Personality,
                        StartingHouse = FamilyHouseUtil.GetFamilyHouseForProtobufHouse(ai.House),
                        IsVassal = ai.Vassal,
                        Trustworthiness = ai.Trustworthiness,
                        Agreeableness = ai.Agreeableness
                    };

                    matchInitData.AddIronPlayer(ironPlayer);
                }

                matchInitData.TidesOfBattle = gameConfig.Configuration.TidesOfBattle;
                // The expansion flags are compared by equality, so at most one of the two is
                // restored as true.
                matchInitData.DanceWithDragons =
                    gameConfig.Configuration.ExpansionFlags == IronGameConfiguration.Types.Expansions.DanceWithDragons;
                matchInitData.FeastForCrows =
                    gameConfig.Configuration.ExpansionFlags == IronGameConfiguration.Types.Expansions.FeastForCrows;
            }
            else
            {
                //get additional options from Configurers
                var humanPlayerCount = 0;
                // The seed is the random game id cast to int.
                matchInitData.randomSeed = (int) matchInitData.gameID._ID;
                CreateGamePlayerList playerListConfigurer = null;

                foreach (var configurer in configurers)
                {
                    // Every configurer writes into the same options dictionary; the player list is
                    // also kept so its count and player entries can be read.
                    configurer.Configure(matchInitData.options);

                    if (configurer is CreateGamePlayerList gamePlayerList)
                    {
                        playerListConfigurer = gamePlayerList;
                        humanPlayerCount = gamePlayerList.currentPlayerCount;
                    }
                }

                // Needs some configurer to have written a numeric vassal entry; a missing key or a
                // non-number throws.
                var vassalCount = int.Parse(matchInitData.options["vassal"]);

                // Vassals are allowed only with at least 6 players and at most 3 vassals. For
                // example, 5 players with 1 vassal, or 6 players with 4 vassals, show the
                // illegal-vassal prompt and stop.
                if (vassalCount > 0 && (humanPlayerCount < 6 || vassalCount > 3))
                {
                    CommandUtil.Execute(new ShowOkPrompt("prompts.illegal.vassals"));
                    return;
                }

                // Fewer than 3 players is rejected. This check runs after the vassal check, so a
                // 2-player game with vassals gets the vassal message instead.
                if (humanPlayerCount < 3)
                {
                    CommandUtil.Execute(new ShowOkPrompt("prompts.illegal.playerCount"));
                    return;
                }

                var humanPlayer = new IronPlayerMatchInitData(playerName, accountId);
                // The local player's house is parsed from the startingHouse option string into
                // FamilyHouses.
                humanPlayer.StartingHouse =
                    Utils.EnumUtil.Parse<FamilyHouses>(matchInitData.options["startingHouse"]);
                matchInitData.AddIronPlayer(humanPlayer);

                var playerDataList = playerListConfigurer.GetAllPlayerDatas();
                // Starts at index 1 because the human player is added separately above; each
                // remaining entry becomes a vassal or an AI player.
                for (var i = 1; i < playerDataList.Length; i++)
                {
                    var playerData = playerDataList[i];

                    if (playerData.IsVassal)
                    {
                        // Vassal slots carry only their house.
                        matchInitData.AddIronPlayer(new IronPlayerMatchInitData(true)
                        {
                            StartingHouse = playerData.House
                        });
                    }
                    else
                    {
                        // Personality roll: level-3 AI get TableFlipper 25% of the time and
                        // GreybeardAbsolutist otherwise. Other levels roll 0–99, where below 20
                        // gives TableFlipper, 20–39 GreyOne and 40–99 GreybeardAbsolutist; for
                        // example, a roll of 35 at level 2 gives GreyOne.
                        var personality = IronAIPlayer.Types.Personality.GreybeardAbsolutist;

                        if (playerData.AILevel == 3)
                        {
                            if (UnityEngine.Random.Range(0, 100) < 25)
                            {
                                personality = IronAIPlayer.Types.Personality.TableFlipper;
                            }
                        }
                        else
                        {
                            var result = UnityEngine.Random.Range(0, 100);

                            if (result < 20)
                            {
                                personality = IronAIPlayer.Types.Personality.TableFlipper;
                            }
                            else if (result < 40)
                            {
                                personality = IronAIPlayer.Types.Personality.GreyOne;
                            }
                        }

                        // Integer Random.Range excludes its max, so trustworthiness is 0–7 and
                        // agreeableness is 1–3.
                        var ironPlayer = new IronPlayerMatchInitData(playerData.AILevel)
                        {
                            Personality = personality,
                            Trustworthiness = UnityEngine.Random.Range(0, 8),
                            Agreeableness = UnityEngine.Random.Range(1, 4),
                            StartingHouse = playerData.House
                        };

                        matchInitData.AddIronPlayer(ironPlayer);
                    }
                }

                // New games take the UI flags; resumed games took theirs from the save.
                matchInitData.TidesOfBattle = tidesOfBattleEnabled;
                matchInitData.FeastForCrows = feastForCrowsEnabled;
                matchInitData.DanceWithDragons = danceWithDragonsEnabled;
            }

            //Setup Skirmish matchmaking data
            matchInitData.AddOption("Skirmish", "True");

            // Both branches converge here, so the Skirmish option is added for new and resumed
            // games alike.
            CommandUtil.Execute(new StartOfflineMatch(matchInitData, accountId));
        }

        public void StartOnlineMatch()
        {
            // stop creating matches if the user has hit their active match limit
            if (Finder.FindOrThrow<LobbyGameList>().IsOverGameLimit())
            {
                // Leaves silently when the lobby list reports the player is over the active game
                // limit.
                return;
            }

            AudioController.SetCategoryVolume("Summon", 0);

            // Unlike the skirmish path, options go into a local dictionary and getConfigurers() is
            // called afresh, so the phone subclass supplies every configurer seen across its
            // pages.
            var optionData = new Dictionary<string, string>();

            CreateGamePlayerList playerListConfigurer = null;
            var humanPlayerCount = 0;

            //we don't care who the source is, so long as someone provides the data
            foreach (var configurer in getConfigurers())
            {
                configurer.Configure(optionData);

                if (configurer is CreateGamePlayerList)
                {
                    playerListConfigurer = (configurer as CreateGamePlayerList);
                    humanPlayerCount = playerListConfigurer.currentPlayerCount;
                }
            }

            // Same vassal and player-count rules as StartSkirmishMatch, with the same prompts.
            var vassalCount = int.Parse(optionData["vassal"]);

            if (vassalCount > 0 && (humanPlayerCount < 6 || vassalCount > 3))
            {
                CommandUtil.Execute(new ShowOkPrompt("prompts.illegal.vassals"));
                return;
            }

            if (humanPlayerCount < 3)
            {
                CommandUtil.Execute(new ShowOkPrompt("prompts.illegal.playerCount"));
                return;
            }

            var players = playerListConfigurer.GetAllPlayerDatas();

            var humanCount = 0;
            foreach (var playerData in players)
            {
                // Counts entries that are a player placeholder or a friend; if none are found, the
                // humanPlayerCount prompt is shown.
                humanCount += (playerData.PlayerPlaceholder || playerData.IsFriend) ? 1 : 0;
            }

            if (humanCount < 1)
            {
                CommandUtil.Execute(new ShowOkPrompt("prompts.illegal.humanPlayerCount"));
                return;
            }

            optionData["matchType"] = "Live"; //add matchType of Live

            var config = new GameConfiguration();

            //always the local player
            config.FirstPlayer = 1;

            // TryParse leaves 0 when the friends value isn't a number, which is treated as a game
            // without friends.
            Int32.TryParse(optionData["friends"], out var friendsCount);

            // if we're online then trying to invite friends, just start and invite them. else if just searching for others, use the specified game mode.
            var isFriendsGame = friendsCount > 0;
            // Only a live game without friends runs synchronously (Normal mode, idle time 90);
            // friend games and non-live games run asynchronously with idle time 0.
            if (createMatchDataComponent.IsLiveGame && !isFriendsGame)
            {
                config.GameMode =
                    GameConfiguration.Types.GameMode.Normal;
                config.IdleTime = 90;
            }
            else
            {
                config.GameMode =
                    GameConfiguration.Types.GameMode
                        .Asynchronous;
                config.IdleTime = 0;
            }

            config.Lurkable = false;

            Int32.TryParse(optionData["minKarma"], out var minKarma);
            // The minKarma option is a pip count that RankUtil converts to karma.
            config.MinKarma = RankUtil.ConvertPipAmountToKarma(minKarma);

            Int32.TryParse(optionData["minPlayers"], out var minPlayers);
            config.MinPlayers = minPlayers;

            Int32.TryParse(optionData["maxPlayers"], out var maxPlayers);
            config.MaxPlayers = maxPlayers;

            Int32.TryParse(optionData["minRank"], out var minRank);
            config.MinRankscore = minRank;

            config.Name = optionData["gameName"];
            config.ObservableBy = GameConfiguration.Types.Observers.NoObserver;

            var password = optionData["password"];
            config.Private = password != string.Empty; //empty string results in false
            config.Rated = true;
            config.RulesEngineVersion = 1;
            Int32.TryParse(optionData["playerClock"], out var playerClock);
            // The player clock is clamped to 240..3456000; for example, 60 becomes 240, and an
            // unparsable value (0) also becomes 240.
            config.Timeout = Mathf.Clamp(playerClock, 240, 3456000);

            var ironConfig = new IronGameConfiguration();
            
            var myWwwId = CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.AuthenticatedPlayer.WWWId;
            // The creator is the authenticated player's WWW id, so this path needs an
            // authenticated player.
            ironConfig.CreatedBy = new AccountID(myWwwId)._ID;

            ironConfig.IsHouseSelectionEnabled = createMatchDataComponent.IsHouseSelectionEnabled;

            var aiCount = 0;
            foreach (var player in players)
            {
                // Without house selection, every seat is sent as Stark.
                var house = ironConfig.IsHouseSelectionEnabled
                    ? player.House.GetProtobufHouseForFamilyHouse()
                    : FamilyHouses.Stark.GetProtobufHouseForFamilyHouse();

                if (player.IsAI)
                {
                    ironConfig.AiPlayers.Add(new IronAIPlayer
                    {
                        Difficulty = player.AILevel,
                        Vassal = player.IsVassal,
                        House = house
                    });

                    aiCount++;
                }
                else
                {
                    // Only the local human gets a real id; other humans are sent with 0.
                    var accountId = player.IsLocalPlayer ? myWwwId : 0;

                    ironConfig.HumanPlayers.Add(new IronHumanPlayer
                    {
                        PlayerId = accountId,
                        House = house
                    });
                }
            }

            ironConfig.TidesOfBattle = tidesOfBattleEnabled;

            // Dance with Dragons is checked first, so it wins if both flags are true; with neither
            // set, ExpansionFlags is left unassigned.
            if (danceWithDragonsEnabled)
            {
                ironConfig.ExpansionFlags = IronGameConfiguration.Types.Expansions.DanceWithDragons;
            }
            else if (feastForCrowsEnabled)
            {
                ironConfig.ExpansionFlags = IronGameConfiguration.Types.Expansions.FeastForCrows;
            }

            ironConfig.IsFriendGame = createMatchDataComponent.IsFriendGame;

            // ToByteString snapshots ironConfig at this point, so every ironConfig field must be
            // set before this line.
            config.Data = ironConfig.ToByteString(); //last!

            //if we get here without returning, we're ready to submit the game
            onCreateMatchSuccess();

            // Friend games go through the engage-with-friends request with no callback; other
            // games use LobbyWorkflow.CreateGame, whose callback logs the result and reports
            // analytics.
            if (isFriendsGame)
            {
                var friendPlayerIds = playerList.GetAllFriendPlayerIds(); //0 for AI, playerId for a friend

                // One entry per seat is sent: the ids from the player list, then a 0 for each AI
                // counted above. For example, two ids and an aiCount of 3 give five entries.
                for (var i = 0; i < aiCount; ++i)
                {
                    //add slots for AI to the friendsIds as the server expects it
                    friendPlayerIds.Add(0);
                }

                // send an engage game with friends message with the friends table settings above. 
                CoreApplication.Instance.ScalableServerManager.ServerConnection
                    .SendEngageGameWithFriendsRequest(config, friendPlayerIds, null, null, null);
            }
            else
            {
                //call LobbyWorkflow CreateGame with all options!
                CoreApplication.Instance.ScalableServerManager.LobbyWorkflow.CreateGame(
                    createGameCallback, config, password, null, null, null);
            }

            // Shown after the request is sent; it closes on the next lobby games update.
            showCreatingGamePrompt();
        }

        protected virtual void onCreateMatchSuccess()
        {
            anim.SetBool(SHOW_MENU_HASH, false);
        }

        private void showCreatingGamePrompt()
        {      
            // Subscribes before showing the prompt; onGameAdded unsubscribes itself, so each
            // subscription serves one creation.
            CoreApplication.Instance.ScalableServerManager.LobbyWorkflow.LobbyGamesUpdated += onGameAdded;

            var promptData = new GenericPromptData("pvp.create.infotext");

            creatingGamePrompt = new GenericPrompt(new DataComposition(promptData), "GenericPromptTextOnly");
            CommandUtil.Execute(new DisplayIronPrompt(IronModalScope.Dialog, creatingGamePrompt));
        }

        private void onGameAdded(IList<GameDetails> gameList)
        {
            // Runs on the first lobby update after creation, whatever that update contains, and
            // unsubscribes at once so later updates are ignored.
            CoreApplication.Instance.ScalableServerManager.LobbyWorkflow.LobbyGamesUpdated -= onGameAdded;
            
            if (creatingGamePrompt != null)
            {
                // Resolve(-1) closes the prompt, and the field is cleared so a repeat call does
                // nothing.
                creatingGamePrompt.Resolve(-1);
                creatingGamePrompt = null;
            }
        }


        #region Analytics

        private void createGameCallback(ErrorCode? errorCode, GameDetails gameDetails)
        {
            // Logs 0 when there is no error code; gameDetails is passed to analytics as received.
            Debug.Log($"LobbyManager.createGameCallback. ErrorCode: {errorCode ?? 0}, GameId: {gameDetails?.GameId}");
            Finder.FindOrThrow<TableAnalyticsManager>().TableStart(gameDetails,
                AsmodeeNet.Analytics.TABLE_START.launch_method.STANDARD_GAME);
        }
        #endregion

        #region Errors

        private void onErrorReceived(ErrorRequest errorRequest, long id)
        {
            ErrorCode code = errorRequest.Code;
            // Only AA_INIT_WITH_ERROR shows a prompt; other codes are ignored here.
            switch (code)
            {
                case ErrorCode.AA_INIT_WITH_ERROR:
                {
                    CommandUtil.Execute(new ShowOkPrompt("prompts.match.generic"));
                    break;
                }
            }
        }

        #endregion
    }
}
