using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AsmodeeNet.Foundation;
using AsmodeeNet.Network.RestApi;
using Galaxy.Api;
using iron.achievements;
using IronCanis.achievements;
using solnerex.core.commands;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Iron.Tests
{
    public class AchievementTests : IDisposable
    {
        private const string Game = "YOUR_GAME_ID";

        public AchievementTests()
        {
            Engine.Reset();
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "iron-tests-" + Guid.NewGuid().ToString("N"));
            host.Program.CreateBootScene();
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Landing" && GalaxyInstance.User().SignedIn()));
        }

        public void Dispose()
        {
            Engine.Reset();
        }

        private static RestServer server => CoreApplication.Instance.RestServer;

        private static GameAchievementGetData achievement(IronAchievements id, bool secret = false) => new GameAchievementGetData
        {
            Id = (int)id,
            Secret = secret,
            Texts = new[] { new AchievementText { Lang = "en", Name = id + " name", Description = id + " text" } }
        };

        private static void complete(IronAchievements id)
        {
            var command = new SendAchievementCompleteCommand(id);
            CommandUtil.Execute(command);
            Assert.True(Engine.RunUntil(() => command.Completed, 100));
        }

        private static int unlockEvents() =>
            CoreApplication.Instance.AnalyticsManager.Events.Count(e => e.Key == "ACHIEVEMENT_UNLOCKED");

        [Fact]
        public void CompletedAchievementIsAwardedAndStoredInTheStoreStats()
        {
            server.Achievements[Game] = new List<GameAchievementGetData> { achievement(IronAchievements.CampaignComplete) };

            complete(IronAchievements.CampaignComplete);

            int user = CoreApplication.Instance.OAuthGate.UserDetails.UserId;
            Assert.Equal(new[] { (int)IronAchievements.CampaignComplete }, server.Awards[user]);
            Assert.True(GalaxyInstance.Stats().GetAchievement("iron" + (int)IronAchievements.CampaignComplete));
            Assert.Equal(1, unlockEvents());
        }

        [Fact]
        public void AwardUnknownToThePublisherIsStillStoredInTheStoreStats()
        {
            complete(IronAchievements.Heartbroken);

            Assert.Empty(server.Awards);
            Assert.True(GalaxyInstance.Stats().GetAchievement("iron" + (int)IronAchievements.Heartbroken));
            Assert.Equal(0, unlockEvents());
        }
    }
}
