/*
 * Runs online matches end to end against the GameServer that the scalable server manager exposes,
 * driving it directly to disconnect, forfeit or replace seats. startOnline signs in account 40,
 * has account 41 create a three-seat game with one AI seat, joins and starts it, and then executes
 * StartOnlineMatch. The server and gameId fields it fills are what each test uses afterwards, so
 * it must run first. Tests let the engine run with Engine.Step or RunUntil, then read prompts
 * through a Prompter, the active scene name or the server's own records.
 */
using System.Collections.Generic;
using System.Linq;
using AsmodeeNet.Foundation;
using AsmodeeNet.Network;
using AsmodeeNet.Network.ScalableServer;
using Canis.attributes;
using Canis.messages;
using Canis.utils.ids;
using com.daysofwonder;
using com.daysofwonder.async;
using Google.Protobuf;
using iron.client.prompt;
using iron.client.prompt.behaviours;
using iron.match;
using iron.match.commands;
using iron.match.online;
using iron.scenes;
using IronCanis.networking.protobuf;
using solnerex.core;
using solnerex.core.commands;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Iron.Tests.MatchTests;
using static Iron.Tests.PromptTests;

namespace Iron.Tests
{
    public class OnlineMatchTests : EngineTest
    {
        /// <summary>
        /// Set by startOnline. It is the same server that the manager's connection talks to, so
        /// calls on it reach the client on later steps.
        /// </summary>
        private GameServer server;
        /// <summary>
        /// Id of the game startOnline created and started. Server calls and the connection check go
        /// by it.
        /// </summary>
        private long gameId;

        /// <summary>
        /// Read on every access, so after a reconnect it gives the connection that is current then.
        /// </summary>
        private static ServerConnection connection => CoreApplication.Instance.ScalableServerManager.ServerConnection;

        // A game the server started from a three-seat lobby table of a host and me (seat 2), the AI taking the seat left
        // (WWWId 0 in the server's list), played as the lobby starts it; a live one with the live tables' 90 seconds idle time.
        internal IronOnlineMatch startOnline(bool live = false)
        {
            // Boot runs before anything here reads CoreApplication.Instance.
            LandingTests.Boot();
            var manager = CoreApplication.Instance.ScalableServerManager;
            server = manager.Server;
            // The signed-in user becomes the AuthenticatedPlayer that joins at the second seat
            // below.
            manager.AuthenticationWorkflow.SignIn(new User { UserId = 40, LoginName = "Me" });
            manager.LobbyWorkflow.EnterLobby(_ => Finder.FindOrThrow<iron.asmodee.analytics.LobbyAnalyticsManager>().LobbyStart());
            // Waits up to 5 steps for the lobby analytics context. The table start is reported at
            // the end of this method.
            Engine.RunUntil(() => CoreApplication.Instance.AnalyticsManager.HasContext<AsmodeeNet.Analytics.LobbyAnalyticsContext>(), 5);
            var iron = new IronGameConfiguration();
            iron.AiPlayers.Add(new IronAIPlayer { Difficulty = 1 });
            // FirstPlayer 1 and MaxPlayers 3 give the host, this player and one AI seat. The AI
            // comes from the single IronAIPlayer serialised into Data.
            var configuration = new GameConfiguration { FirstPlayer = 1, MaxPlayers = 3, Data = iron.ToByteString() };
            // Without live, the game keeps the configuration's default mode and idle time.
            if (live)
            {
                (configuration.GameMode, configuration.IdleTime) = (GameConfiguration.Types.GameMode.Live, 90);
            }
            // The host connects as account 41 and creates the game, taking seat 1.
            gameId = server.CreateGame(server.Connect(41, "Host"), configuration, null).GameId;
            // Joining after the host puts the signed-in player on seat 2. Starting then fills seat
            // 3 with the AI.
            server.JoinGame(manager.AuthenticationWorkflow.AuthenticatedPlayer, gameId, null, null);
            GameDetails details = server.StartGame(gameId);
            Finder.FindOrThrow<iron.asmodee.analytics.TableAnalyticsManager>().TableStart(details, AsmodeeNet.Analytics.TABLE_START.launch_method.join_game);

            // The started game's player list and the same configuration feed the local match.
            // playmat() returns the match behaviour that this loads.
            CommandUtil.Execute(new StartOnlineMatch(gameId, details.Players, false, configuration));
            return (IronOnlineMatch)playmat();
        }

        /// <summary>
        /// Text of the topmost prompt's label, or null while no prompt shows.
        /// </summary>
        private static string shown(GenericPrompter prompter) => Shown<TMP_Text>(prompter)?.text;

        [Fact]
        public void StartedOnlineGameIsPlayedWithEverySeatForTheLocalSeatAndTheServerIsToldWhichGame()
        {
            var match = startOnline(live: true);

            // Sorting the (seat, isAI) pairs makes the check independent of turn order; only seat
            // 3 is an AI.
            Assert.Equal(new[] { (1L, false), (2L, false), (3L, true) }, match.Match.TurnOrderedPlayers.Select(p => (p.OwningPlayerID._ID, p.IsAI)).OrderBy(p => p));
            Assert.Equal(2, match.Match.AsmodeeMatch.LocalPlayerId);
            Assert.Equal("Live", match.Match.matchInitData.options["matchType"]);
            Assert.True(Engine.RunUntil(() => connection.SwitchedToGameId == gameId, 10));
        }

        [Fact]
        public void OnlyMessagesForTheLocalSeatReachTheBoard()
        {
            var match = startOnline();
            var playmat = match.MatchData.SelectionEntities.Playmat;
            // Each message is addressed to one seat's account, and only the local seat 2 is meant
            // to reach the board.
            void turn(int turn, int seat) =>
                match.Match.Send(new AttributeModified { EntityID = playmat.EntityID, Attribute = TCAttributes.OnTurn.Factory((int?)turn) }, new AccountID(seat));

            turn(4, 1);
            Engine.Step();
            // The turn 4 message for seat 1 is dropped, so OnTurn keeps the 1 it already had.
            Assert.Equal(1, playmat.GetAttributeValue(TCAttributes.OnTurn, 0));
            turn(5, 2);
            Engine.Step();
            Assert.Equal(5, playmat.GetAttributeValue(TCAttributes.OnTurn, 0));
        }

        [Fact]
        public void ResumingFromAPauseReconnectsAndReloadsTheGameFromTheServersState()
        {
            var match = startOnline();
            // The local player is dropped server-side before the app resumes, so resuming has to
            // reconnect.
            server.Disconnect(CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.AuthenticatedPlayer);

            match.OnApplicationPause(false);
            // Resuming leads through the RestoreGameToFixed scene. That can take up to 60 steps.
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == SceneNames.RestoreGameToFixed, 60));
            var reloaded = playmat();

            // The reload builds a new match behaviour flagged as a reconnect, still for seat 2 of
            // three.
            Assert.NotSame(match, reloaded);
            Assert.True(reloaded.IsReconnect);
            Assert.Equal(2, reloaded.Match.AsmodeeMatch.LocalPlayerId);
            Assert.Equal(3, reloaded.Match.TurnOrderedPlayers.Count);
            Assert.Equal((gameId, ConnectionState.Connected), (connection.SwitchedToGameId, connection.ConnectionState));
        }

        [Fact]
        public void AnotherPlayerReplacedByABotIsToldButNotMyOwnSeat()
        {
            startOnline();
            LocalizationTests.load(localization.TextLocalization.Locale.English);
            var prompter = Prompter();

            server.ReplaceByRobot(gameId, 2, PlayerTimeoutRequest.Types.PlayerStatus.ByAI);
            // Five steps pass, and no prompt may appear for this player's own seat.
            Engine.RunUntil(() => false, 5);
            Assert.Null(Shown<GenericPromptBehaviour>(prompter));
            server.ReplaceByRobot(gameId, 1, PlayerTimeoutRequest.Types.PlayerStatus.ByAI);
            // Only the host's seat gets a prompt, and it names the host by login name.
            Assert.True(Engine.RunUntil(() => shown(prompter) == "Host has been replaced by the AI.", 5));
        }

        [Fact]
        public void ForfeitFromTheSettingsMenuStopsTheTableWithItsSeatsAndTellsTheServer()
        {
            startOnline();
            // The settings menu's prompts show in the Application scope, so the prompter listens
            // there.
            var prompter = Prompter(IronModalScope.Application);

            settingsMenu(out _).Event_ForfeitGame();
            Engine.Step();
            // Button 1 confirms the forfeit.
            Shown<GenericPromptBehaviour>(prompter).Event_Resolve(1);
            Engine.Step();

            var stop = lastEvent("TABLE_STOP");
            // The TABLE_STOP analytics event counts 3 seats: 2 humans and 1 AI.
            Assert.Equal(("quit", 3, 2, 1), (stop["end_reason"], stop["player_count_slots"], stop["player_count_human"], stop["player_count_ai"]));
            // The server records seat 2, this player, as the one who forfeited.
            Assert.Equal(new[] { 2 }, server.Find(gameId).Forfeiters);
        }

        // The others forfeited a live game, so quitting it warns that the last player leaves.
        [Fact]
        public void QuittingALiveGameTheOthersForfeitedWarnsTheLastPlayer()
        {
            startOnline(live: true);
            var prompter = Prompter(IronModalScope.Application);
            // The host forfeits before this player opens the quit option.
            server.Forfeit(server.Player(41), gameId);

            settingsMenu(out _).Event_QuitToMenu();

            Assert.True(Engine.RunUntil(() => shown(prompter) == "You are the last player in this live game. Do you want to leave it?", 5));
        }

        // Leaving a live game from the settings menu asks first, as forfeiting does, in English as booted, then in French once loaded.
        [Fact]
        public void LeavingALiveGameOrForfeitingAsksFirstInTheLanguageLoaded()
        {
            startOnline(live: true);
            var prompter = Prompter(IronModalScope.Application);
            var menu = settingsMenu(out _);
            // Opens a question, waits for its text, then answers with button 0 so the game goes
            // on. It waits for the prompt to close so the next question starts from none.
            string asked(System.Action open)
            {
                open();
                Assert.True(Engine.RunUntil(() => !string.IsNullOrEmpty(shown(prompter)), 10));
                string text = shown(prompter);
                Shown<GenericPromptBehaviour>(prompter).Event_Resolve(0);
                Assert.True(Engine.RunUntil(() => shown(prompter) == null, 100));
                return text;
            }

            Assert.Equal("Do you want to leave this live game? The others play on without you.", asked(menu.Event_QuitToMenu));
            Assert.Equal("Do you want to forfeit this game? It counts as a loss.", asked(menu.Event_ForfeitGame));
            // The same menu is reused after loading French, so the questions pick up the newly
            // loaded language.
            LocalizationTests.load(localization.TextLocalization.Locale.French);
            Assert.Equal("Voulez-vous quitter cette partie en direct ? Les autres joueront sans vous.", asked(menu.Event_QuitToMenu));
            Assert.Equal("Voulez-vous abandonner cette partie ? Elle comptera comme une défaite.", asked(menu.Event_ForfeitGame));
        }

        [Fact]
        public void LosingTheServerConnectionShowsTheNetworkIssuePromptThatLeadsBackToTheMenu()
        {
            startOnline();
            var prompter = Prompter();

            server.Disconnect(CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.AuthenticatedPlayer);
            // Dropping the connection shows the network issue prompt within 5 steps.
            Assert.True(Engine.RunUntil(() => shown(prompter) == "The connection to the server was lost.", 5));
            Shown<GenericPromptBehaviour>(prompter).Event_Resolve(0);

            // Answering it returns to the Landing scene, which can take up to 300 steps.
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == SceneNames.Landing, 300));
        }
    }
}
