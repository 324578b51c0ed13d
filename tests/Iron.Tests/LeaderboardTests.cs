/*
 * Checks how the leaderboard list fills its container from the scores the test server holds under
 * one leaderboard key. rowPrefab builds an inactive row template whose rank, name and score texts
 * ShownTexts reads back in order. The test seeds 25 players and the signed-in player, lets the
 * list build its rows, then moves the player to the top. It disables and re-enables the list so
 * the rows are built again.
 */
using System.Collections.Generic;
using System.Linq;
using AsmodeeNet.Foundation;
using iron.asmodee;
using iron.asmodee.leaderboards;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Iron.Tests.LandingTests;
using static Iron.Tests.PromptTests;

namespace Iron.Tests
{
    public class LeaderboardTests : EngineTest
    {
        // The row prefab: a provider with the row's renderer and its texts.
        private static LeaderboardPlayer rowPrefab()
        {
            // The parent is inactive, so the template row and its renderer never wake on their
            // own.
            var prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            var row = Child("Row", prefabs.transform);
            row.AddComponent<SubscriptionProvider>();
            var renderer = row.AddComponent<LeaderboardPlayer>();
            Texts(renderer, row.transform, "rank", "name", "score");
            Set(renderer, "avatar", row.AddComponent<Image>());
            return renderer;
        }

        [Fact]
        public void TheTopRowsComeFirstAndMyRowFollowsOnlyWhenIAmBelowThem()
        {
            Boot();
            var rest = CoreApplication.Instance.RestServer;
            var scores = new Dictionary<int, int>();
            rest.Leaderboards["gotdbg/gotdbg-live/all_time"] = scores;
            for (int i = 1; i <= 25; i++)
            {
                // Player i scores 3000 - 10i, so Player1 has 2990 and Player25 has 2750.
                scores[rest.Account("Player" + i).UserId] = 3000 - i * 10;
            }
            int me = CoreApplication.Instance.OAuthGate.UserDetails.UserId;
            scores[me] = 2775;
            var container = new GameObject("Container").transform;
            IronLeaderboards leaderboards = Add<IronLeaderboards>("Leaderboards", null, l =>
            {
                Set(l, "playerPrefab", rowPrefab());
                Set(l, "playerContainer", container);
            });
            Engine.RunUntil(() => false, 3);

            // Twenty top rows, plus one more for me because rank 23 is below them.
            Assert.Equal(21, container.childCount);
            Assert.Equal(new[] { "1", "Player1", "2990" }, ShownTexts(container.GetChild(0)));
            Assert.Equal(new[] { "23", "LocalPlayer", "2775" }, ShownTexts(container.GetChild(20)));

            scores[me] = 2995;
            leaderboards.gameObject.SetActive(false);
            leaderboards.gameObject.SetActive(true);
            Engine.RunUntil(() => false, 3);
            Assert.Equal(20, container.childCount);
            Assert.Equal(new[] { "1", "LocalPlayer", "2995" }, ShownTexts(container.GetChild(0)));
        }
    }
}
