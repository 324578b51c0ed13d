using System;
using System.Collections.Generic;
using AsmodeeNet.Foundation;
using AsmodeeNet.Network;
using com.daysofwonder;
using com.daysofwonder.async;
using Google.Protobuf;
using iron.asmodee;
using iron.match;
using iron.match.commands;
using iron.match.online;
using iron.match.ui;
using iron.scenes;
using IronCanis.networking.protobuf;
using solnerex.core;
using solnerex.core.commands;
using UnityEngine;
using Xunit;

namespace Iron.Tests
{
    public class OnlineMatchTests : IDisposable
    {
        public OnlineMatchTests()
        {
            Engine.Reset();
        }

        public void Dispose()
        {
            Engine.Reset();
        }

        [Fact]
        public void StartedOnlineGameIsPlayedForTheLocalSeatAndTheServerIsToldWhichGame()
        {
            new GameObject("CoreApplication").AddComponent<SOLNEREXCoreApplication>();
            var kept = new GameObject("Managers");
            kept.AddComponent<iron.asmodee.analytics.MatchAnalyticsManager>();
            kept.AddComponent<iron.asmodee.analytics.ScreenDisplayAnalyticsManager>();
            kept.AddComponent<iron.asmodee.analytics.LobbyAnalyticsManager>();
            kept.AddComponent<PlayerHudController>();
            UnityEngine.Object.DontDestroyOnLoad(kept);
            var server = CoreApplication.Instance.ScalableServerManager;
            server.AuthenticationWorkflow.SignIn(new User { UserId = 40, LoginName = "Me" });
            var configuration = new GameConfiguration { FirstPlayer = 1, Data = new IronGameConfiguration().ToByteString() };
            var players = new List<Player> { new Player { Id = 1, WWWId = 41, Name = "Host" }, new Player { Id = 2, WWWId = 40, Name = "Me" } };

            CommandUtil.Execute(new StartOnlineMatch(77, players, false, configuration));
            Assert.True(Engine.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == SceneNames.Playmat, 300));

            var match = Finder.FindOrThrow<IronBaseMatch>();
            Assert.IsType<IronOnlineMatch>(match);
            Assert.Equal(2, match.Match.AsmodeeMatch.LocalPlayerId);
            Assert.Equal("Live", match.Match.matchInitData.options["matchType"]);
            Assert.True(Engine.RunUntil(() => server.ServerConnection.SwitchedToGameId == 77, 10));
        }
    }
}
