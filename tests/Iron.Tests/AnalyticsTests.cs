/*
 * Tests the analytics events reported for the lobby, tables, online matches, tutorial steps, the
 * heartbeat and push notifications. Each test boots through Boot, then finds or adds the manager
 * that reports. It drives that manager directly or through engine runs and reads the recorded
 * events through the events helper from the static usings. The lobby test opens a table on the
 * game server from another account before it enters the lobby. The match test builds its seats by
 * hand, each holding only a house and an AI flag.
 */
using System.Collections.Generic;
using System.Linq;
using AsmodeeNet.Analytics;
using AsmodeeNet.Analytics.TABLE_START;
using AsmodeeNet.Foundation;
using AsmodeeNet.Network;
using Canis.attributes;
using Canis.utils.ids;
using IronCanis.data;
using IronCanis.data.attributes;
using IronCanis.match;
using IronCanis.match.entities;
using com.daysofwonder.async;
using Google.Protobuf;
using iron.asmodee;
using iron.asmodee.analytics;
using iron.asmodee.notifications;
using IronCanis.networking.protobuf;
using iron.scenes;
using solnerex.core;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Iron.Tests.BootTests;
using static Iron.Tests.LandingTests;

namespace Iron.Tests
{
    public class AnalyticsTests : EngineTest
    {
        // Entered from the landing as the program enters it (its lobby scene holding the lobby manager).
        [Fact]
        public void ALobbyVisitAndATableLeftUnstartedAreReportedWithTheServersCounts()
        {
            Boot();
            ScalableServerManager servers = CoreApplication.Instance.ScalableServerManager;
            // The table allows three to six players and has one AI seat, encoded as bytes in the
            // configuration's data. Its TABLE_START later reports 4 slots.
            var configuration = new GameConfiguration
            {
                MinPlayers = 3,
                MaxPlayers = 6,
                Timeout = 3600,
                Data = new IronGameConfiguration { AiPlayers = { new IronAIPlayer { Difficulty = 2 } } }.ToByteString()
            };
            // Account 77 connects and hosts the table before the lobby is entered, so the counts
            // the lobby reports include its player and its game.
            GameDetails table = servers.Server.CreateGame(servers.Server.Connect(77, "Host"), configuration, "");
            Add<ChangeSceneEvents>("Scenes").Event_ChangeScene(SceneNames.Lobby);
            // The test waits up to 100 runs for the lobby scene that ChangeSceneEvents asked for
            // to become active.
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == SceneNames.Lobby, 100));
            var lobby = Add<LobbyManager>("Lobby");
            // Three engine runs let the lobby manager start before the table is reported and the
            // lobby is left.
            Engine.RunUntil(() => false, 3);
            // The table starts while the lobby's session is open, so TABLE_START carries the same
            // lobby_session_id as LOBBY_START.
            Finder.FindOrThrow<TableAnalyticsManager>().TableStart(table, launch_method.join_game);
            // Leaving ends the lobby and the unstarted table, both with end_reason quit, and
            // removes the lobby's analytics context. The screens reported are title, lobby, then
            // title again.
            lobby.Event_LeaveLobby();

            Assert.Equal(new object[] { "title", "lobby", "title" }, events("SCREEN_DISPLAY").Select(e => e["name"]));
            Dictionary<string, object> start = events("LOBBY_START").Single(), stop = events("LOBBY_STOP").Single();
            Assert.Equal(2, start["player_count_online"]);
            Assert.Equal(1, start["player_count_lobby"]);
            Assert.Equal(1, stop["game_count_lobby"]);
            Assert.Equal("quit", stop["end_reason"]);
            Assert.Equal(start["lobby_session_id"], events("TABLE_START").Single()["lobby_session_id"]);
            Assert.Equal(4, events("TABLE_START").Single()["player_count_slots"]);
            Assert.Equal("quit", events("TABLE_STOP").Single()["end_reason"]);
            Assert.False(CoreApplication.Instance.AnalyticsManager.HasContext<LobbyAnalyticsContext>());
        }

        /// <summary>
        /// Entity ids are the account number plus 100, so account 9 becomes entity 109.
        /// </summary>
        private static IronPlayer seat(long account, FamilyHouses house, bool ai)
        {
            var attributes = new MutableAttributes();
            attributes.Set(new MutableAttribute<FamilyHouses?>(IronAttributes.House) { Value = house });
            attributes.Set(new MutableAttribute<bool?>(TCAttributes.IsAIPlayer) { Value = ai });
            return new IronPlayer(new EntityID(account + 100), new AccountID(account), attributes);
        }

        [Fact]
        public void AnOnlineMatchIsReportedAtItsStartAndEndAndTwoSeatsOfOneHouseAreNot()
        {
            Boot();
            var matches = Finder.FindOrThrow<MatchAnalyticsManager>();
            var me = new AccountID(7);
            var init = new IronMatchInitData(new GameID(42)) { scenarioID = "Base", CreatedBy = 7, IsRanked = true };
            init.AddOption("player_clock", "3600");
            // The seats are two humans and one AI. The local account 7 sits second, which
            // MATCH_START reports as player_position 2.
            var players = new List<IronPlayer> { seat(9, FamilyHouses.Stark, false), seat(7, FamilyHouses.Lannister, false), seat(0, FamilyHouses.Tyrell, true) }.AsReadOnly();

            matches.MatchStart(init, players, me, me);
            // The completion is reported as a MATCH_STOP whose player_result is win.
            matches.MatchComplete(init, "victory", true, 10, 7, new Dictionary<string, int>(), 1, players);
            // This start has two seats of the same house, Stark, and reports nothing: only one
            // MATCH_START is recorded in all.
            matches.MatchStart(init, new List<IronPlayer> { seat(9, FamilyHouses.Stark, false), seat(7, FamilyHouses.Stark, false) }.AsReadOnly(), me, me);

            Dictionary<string, object> start = events("MATCH_START").Single();
            Assert.Equal("online", start["game_mode"]);
            Assert.Equal(2, start["player_count_human"]);
            Assert.Equal(2, start["player_position"]);
            Assert.Equal("created", start["table_state"]);
            // The player_clock option, 3600, comes through as clock.
            Assert.Equal(3600, start["clock"]);
            // factions maps each house to the account ids of its seats, and the AI seat appears as
            // ai rather than as its account.
            Assert.Equal("{\"Stark\":[\"9\"],\"Lannister\":[\"7\"],\"Tyrell\":[\"ai\"]}", start["factions"]);
            Assert.Equal("win", events("MATCH_STOP").Single()["player_result"]);
        }

        [Fact]
        public void TutorialStepsAndTheHeartbeatAreLogged()
        {
            Boot();
            var tutorial = Finder.FindOrThrow<TutorialAnalyticsManager>();
            Add<AnalyticsHeartbeat>("Heartbeat");
            // Starting the next step closes the open one as DONE.
            tutorial.StartStep("move", 1f);
            float started = Time.time;
            // The engine runs until more than 3.5 seconds of game time have passed, and the first
            // step then reports a time_spent of 3.
            Engine.RunUntil(() => Time.time > started + 3.5f);
            tutorial.StartStep("attack", 2f);
            // The first quit closes the open step as ABORTED. The second quit adds no event, so
            // only two steps are recorded.
            tutorial.QuitTutorial();
            tutorial.QuitTutorial();

            List<Dictionary<string, object>> steps = events("TUTORIAL_STEP").ToList();
            Assert.Equal(new object[] { "move", "attack" }, steps.Select(s => s["step_id"]));
            Assert.Equal(new object[] { "DONE", "ABORTED" }, steps.Select(s => s["step_status"]));
            Assert.Equal(3, steps[0]["time_spent"]);
            Assert.Empty(events("HEARTBEAT"));
            // No heartbeat came during the first 3.5 seconds. A timeScale of 20 speeds up game
            // time until exactly one HEARTBEAT is recorded.
            Time.timeScale = 20f;
            Assert.True(Engine.RunUntil(() => events("HEARTBEAT").Count() == 1));
        }

        [Fact]
        public void APushNotificationIsLoggedWhileTheListenerIsOn()
        {
            Boot();
            var errors = new List<string>();
            // Error logs are collected, because the listener reports a notification as a logged
            // error.
            Application.logMessageReceived += (message, stack, type) => { if (type == LogType.Error) errors.Add(message); };
            var listener = Add<PushNotificationListener>("Push");
            CoreApplication.Instance.NotificationCenter.PostNotification("ScalableServerNotification", null);
            // Once the listener's object is inactive, the second notification logs nothing, so the
            // message appears exactly once.
            listener.gameObject.SetActive(false);
            CoreApplication.Instance.NotificationCenter.PostNotification("ScalableServerNotification", null);

            Assert.Single(errors, "WE GOT A PUSH NOTIFICATION!!!!!!");
        }
    }
}
