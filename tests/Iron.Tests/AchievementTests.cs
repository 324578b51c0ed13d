/*
 * Tests that completing an achievement reaches the REST server's awards, the store's stats and
 * analytics, and that the achievements dialog lists its rows locked or unlocked. Each test gets a
 * reset engine and its own persistent data folder from the constructor, boots through
 * LandingTests.Boot, then drives commands and objects by running the engine until a condition
 * holds. The complete helper runs one SendAchievementCompleteCommand to its end. showDialog builds
 * the dialog and its row prefab by hand, filling their private fields through reflection, and the
 * shown helper reads each row back.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using AsmodeeNet.Foundation;
using AsmodeeNet.Network.RestApi;
using gamelib.achievements;
using Galaxy.Api;
using iron.achievements;
using IronCanis.achievements;
using solnerex.core.commands;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Iron.Tests
{
    public class AchievementTests : IDisposable
    {
        /// <summary>
        /// Key of the game's list in the REST server's achievement table; one test removes an entry
        /// from that list.
        /// </summary>
        private const string Game = "YOUR_GAME_ID";

        /// <summary>
        /// The folder name holds a new GUID, so no test sees files saved by another. English is set
        /// as the system language because the dialog tests compare English names and descriptions.
        /// </summary>
        public AchievementTests()
        {
            Engine.Reset();
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "iron-tests-" + Guid.NewGuid().ToString("N"));
            Application.systemLanguage = SystemLanguage.English;
        }

        /// <summary>
        /// Resets the engine again after each test, so no state the test left reaches the next one.
        /// </summary>
        public void Dispose()
        {
            Engine.Reset();
        }

        private static RestServer server => CoreApplication.Instance.RestServer;

        /// <summary>
        /// Waits up to a limit of 100 for the command to report Completed and fails the test
        /// otherwise, so the assertions after it see the award's result.
        /// </summary>
        private static void complete(IronAchievements id)
        {
            var command = new SendAchievementCompleteCommand(id);
            CommandUtil.Execute(command);
            Assert.True(Engine.RunUntil(() => command.Completed, 100));
        }

        /// <summary>
        /// Only an award the server accepts gives an unlock event. The first test expects 1, and
        /// the test where the server no longer lists the achievement expects 0.
        /// </summary>
        private static int unlockEvents() =>
            CoreApplication.Instance.AnalyticsManager.Events.Count(e => e.Key == "ACHIEVEMENT_UNLOCKED");

        [Fact]
        public void CompletedAchievementIsAwardedAndStoredInTheStoreStats()
        {
            LandingTests.Boot();
            complete(IronAchievements.CampaignComplete);

            // The award is filed under the logged-in user's id. The store stat's key is "iron"
            // followed by the enum's number.
            int user = CoreApplication.Instance.OAuthGate.UserDetails.UserId;
            Assert.Equal(new[] { (int)IronAchievements.CampaignComplete }, server.Awards[user]);
            Assert.True(GalaxyInstance.Stats().GetAchievement("iron" + (int)IronAchievements.CampaignComplete));
            Assert.Equal(1, unlockEvents());
        }

        // The publisher has taken Heartbroken down (or left it in draft).
        [Fact]
        public void AwardUnknownToThePublisherIsStillStoredInTheStoreStats()
        {
            LandingTests.Boot();
            // With Heartbroken gone from the server's list, no award is recorded anywhere on the
            // server, but the store stat is still set.
            server.Achievements[Game].RemoveAll(a => a.Id == (int)IronAchievements.Heartbroken);
            complete(IronAchievements.Heartbroken);

            Assert.Empty(server.Awards);
            Assert.True(GalaxyInstance.Stats().GetAchievement("iron" + (int)IronAchievements.Heartbroken));
            Assert.Equal(0, unlockEvents());
        }
    
        /// <summary>
        /// GetField gives null for a name the type lacks, and the SetValue call then throws. A
        /// misspelt field therefore fails the test at once.
        /// </summary>
        private static void set(object target, string field, object value) =>
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

        private static GameObject child(Transform parent, string name)
        {
            var gameObject = new GameObject(name);
            gameObject.transform.SetParent(parent);
            return gameObject;
        }

        /// <summary>
        /// The dialog as its scene holds it: the shipped achievement list, the grid and the row prefab.
        /// </summary>
        private static Transform showDialog()
        {
            // The prefab stays inactive, so it is never shown itself. Its renderer's fields are
            // filled before anything activates it.
            var prefab = new GameObject("AchievementRow");
            prefab.SetActive(false);
            var row = prefab.AddComponent<SubscriptionProvider>();
            var renderer = prefab.AddComponent<IronAchievementRenderer>();
            set(renderer, "icon", child(prefab.transform, "Icon").AddComponent<Image>());
            set(renderer, "name", child(prefab.transform, "Name").AddComponent<TextMeshProUGUI>());
            set(renderer, "description", child(prefab.transform, "Description").AddComponent<TextMeshProUGUI>());
            set(renderer, "lockedDisplay", child(prefab.transform, "Locked"));

            // The dialog stays inactive while its fields are set through reflection. Activating it
            // afterwards starts it with every reference already in place.
            var dialogObject = new GameObject("AchievementsDialog");
            dialogObject.SetActive(false);
            var dialog = dialogObject.AddComponent<IronAchievementsDialog>();
            var grid = child(dialogObject.transform, "Grid").transform;
            set(dialog, "achievementData", Resources.Load<AchievementData>("AchievementData"));
            set(dialog, "gridRoot", grid);
            set(dialog, "achievementPrefab", row);
            dialogObject.SetActive(true);
            // The condition never holds, so the engine runs the whole limit of 10, which gives the
            // dialog time to fill the grid.
            Engine.RunUntil(() => false, 10);
            return grid;
        }

        /// <summary>
        /// One tuple per row: its name text, its description text, and whether its Locked child is
        /// active.
        /// </summary>
        private static (string name, string description, bool locked) shown(Transform row) =>
            (row.Find("Name").GetComponent<TMP_Text>().text, row.Find("Description").GetComponent<TMP_Text>().text, row.Find("Locked").gameObject.activeSelf);

        [Fact]
        public void DialogShowsTheServersAchievementsUnlockedWhereAwarded()
        {
            LandingTests.Boot();
            complete(IronAchievements.CampaignComplete);

            Transform grid = showDialog();

            // There are three rows, in the shipped list's order. Only Campaign Complete, awarded
            // above, is unlocked, and its icon is drawn white.
            Assert.Equal(3, grid.childCount);
            Assert.Equal(("Campaign Complete", "Win every scenario of the campaign.", false), shown(grid.GetChild(0)));
            Assert.Equal(("Group Therapy", "End a game allied to two players at once.", true), shown(grid.GetChild(1)));
            Assert.Equal(("Heartbroken", "Break an alliance and win the game.", true), shown(grid.GetChild(2)));
            Assert.Equal(Color.white, grid.GetChild(0).Find("Icon").GetComponent<Image>().color);
        }

        [Fact]
        public void DialogShowsTheLocalListAllLockedWhenTheServerRefuses()
        {
            LandingTests.Boot();
            // After logging out the server refuses the request, so the dialog falls back to the
            // local list with every row locked.
            LandingTests.LogOut();

            Transform grid = showDialog();

            Assert.Equal(3, grid.childCount);
            Assert.Equal(("Campaign Complete", "Win every scenario of the campaign.", true), shown(grid.GetChild(0)));
            Assert.Equal(("Heartbroken", "Break an alliance and win the game.", true), shown(grid.GetChild(2)));
        }
    }
}
