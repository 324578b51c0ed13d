using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AsmodeeNet.Analytics;
using AsmodeeNet.Analytics.TABLE_START;
using AsmodeeNet.Foundation;
using AsmodeeNet.Network;
using com.daysofwonder.async;
using Google.Protobuf;
using iron.asmodee.analytics;
using iron.asmodee.notifications;
using IronCanis.networking.protobuf;
using UnityEngine;
using Xunit;
using static Iron.Tests.LandingTests;
using static Iron.Tests.StoreTests;

namespace Iron.Tests
{
    public class AnalyticsTests : IDisposable
    {
        public AnalyticsTests()
        {
            Engine.Reset();
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "iron-tests-" + Guid.NewGuid().ToString("N"));
        }

        public void Dispose()
        {
            Engine.Reset();
        }

        private static List<Dictionary<string, object>> events(string name) =>
            CoreApplication.Instance.AnalyticsManager.Events.Where(e => e.Key == name).Select(e => e.Value).ToList();

        [Fact]
        public void ALobbyVisitAndATableLeftUnstartedAreReportedWithTheServersCounts()
        {
            Boot();
            createStore();
            ScalableServerManager servers = CoreApplication.Instance.ScalableServerManager;
            var lobby = Add<LobbyAnalyticsManager>("LobbyAnalytics");
            var tables = Add<TableAnalyticsManager>("TableAnalytics");
            var configuration = new GameConfiguration
            {
                MinPlayers = 3,
                MaxPlayers = 6,
                Timeout = 3600,
                Data = new IronGameConfiguration { AiPlayers = { new IronAIPlayer { Difficulty = 2 } } }.ToByteString()
            };
            servers.LobbyWorkflow.EnterLobby(entered => lobby.LobbyStart());
            GameDetails table = servers.Server.CreateGame(servers.Server.Connect(77, "Host"), configuration, "");
            Engine.RunUntil(() => false, 3);
            tables.TableStart(table, launch_method.join_game);
            tables.RemoveAllJoinedButNotStartedGames();
            lobby.LobbyStop("quit");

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

        [Fact]
        public void TutorialStepsAndTheHeartbeatAreLogged()
        {
            Boot();
            createStore();
            var tutorial = Add<TutorialAnalyticsManager>("TutorialAnalytics");
            Add<AnalyticsHeartbeat>("Heartbeat");
            tutorial.StartStep("move", 1f);
            float started = Time.time;
            Engine.RunUntil(() => Time.time > started + 3.5f);
            tutorial.StartStep("attack", 2f);
            tutorial.QuitTutorial();
            tutorial.QuitTutorial();

            List<Dictionary<string, object>> steps = events("TUTORIAL_STEP");
            Assert.Equal(new object[] { "move", "attack" }, steps.Select(s => s["step_id"]));
            Assert.Equal(new object[] { "DONE", "ABORTED" }, steps.Select(s => s["step_status"]));
            Assert.Equal(3, steps[0]["time_spent"]);
            Assert.Empty(events("HEARTBEAT"));
            Time.timeScale = 20f;
            Assert.True(Engine.RunUntil(() => events("HEARTBEAT").Count == 1));
        }

        [Fact]
        public void APushNotificationIsLoggedWhileTheListenerIsOn()
        {
            Boot();
            var errors = new List<string>();
            Application.logMessageReceived += (message, stack, type) => { if (type == LogType.Error) errors.Add(message); };
            var listener = Add<PushNotificationListener>("Push");
            CoreApplication.Instance.NotificationCenter.PostNotification("ScalableServerNotification", null);
            listener.gameObject.SetActive(false);
            CoreApplication.Instance.NotificationCenter.PostNotification("ScalableServerNotification", null);

            Assert.Single(errors, "WE GOT A PUSH NOTIFICATION!!!!!!");
        }
    }
}
