using System;
using System.IO;
using System.Linq;
using AsmodeeNet.Foundation;
using AsmodeeNet.Network;
using AsmodeeNet.UserInterface;
using iron.asmodee;
using iron.asmodee.friends;
using TMPro;
using UnityEngine;
using Xunit;
using static Iron.Tests.LandingTests;
using static Iron.Tests.PromptTests;

namespace Iron.Tests
{
    public class LobbyTests : IDisposable
    {
        public LobbyTests()
        {
            Engine.Reset();
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "iron-tests-" + Guid.NewGuid().ToString("N"));
        }

        public void Dispose()
        {
            Engine.Reset();
        }

        private static TMP_Text text(string name) => new GameObject(name).AddComponent<TextMeshProUGUI>();

        private static void logOutAndIn()
        {
            var account = new UserAccountContent();
            CoreApplication.Instance.CommunityHub.AddContent(account);
            account.LogOut();
            Engine.Step();
            CoreApplication.Instance.CommunityHub.RequireOnlineStatus(typeof(InternetConnectionWithScalableServerConnectionRequiredStatus), () => { }, () => { });
        }

        [Fact]
        public void CountsAndMyLevelFollowTheServer()
        {
            Boot();
            ScalableServerManager servers = CoreApplication.Instance.ScalableServerManager;
            var rest = CoreApplication.Instance.RestServer;
            int me = CoreApplication.Instance.OAuthGate.UserDetails.UserId;
            int ann = rest.Account("Ann").UserId, bob = rest.Account("Bob").UserId;
            rest.SetBuddy(me, ann, true);
            Engine.Step();
            servers.AuthenticationWorkflow.AuthenticatedPlayer.Karma = 45;
            servers.AuthenticationWorkflow.AuthenticatedPlayer.RankScore = 1523.9f;
            TMP_Text online = text("Online"), friends = text("Friends"), rank = text("Rank");
            var friendCount = new GameObject("FriendCount");
            GameObject[] pips = Enumerable.Range(0, 5).Select(i => new GameObject("Pip" + i)).ToArray();
            Add<LobbyOnlinePlayerCountRenderer>("OnlineCount", null, r => Set(r, "countText", online));
            Add<LobbyFriendCountRenderer>("FriendCounter", null, r =>
            {
                Set(r, "friendCountObject", friendCount);
                Set(r, "friendCount", friends);
                Set(r, "friendsList", new GameObject("List"));
            });
            var level = Add<SubscriptionProvider>("Level", null, p => Add<SetPlayerLevelData>("Setter", p.transform, s => Set(s, "provider", p)));
            Add<PlayerLevelRenderer>("LevelRenderer", level.transform, r => { Set(r, "rankText", rank); Set(r, "karmaPips", pips); });

            logOutAndIn();
            servers.LobbyWorkflow.EnterLobby(entered => { });
            servers.Server.EnterLobby(servers.Server.Connect(bob, "Bob"));
            Engine.RunUntil(() => false, 5);

            Assert.Equal("2 players online", online.text);
            Assert.Equal("1", friends.text);
            Assert.True(friendCount.activeSelf);
            Assert.Equal("Rank 1523", rank.text);
            Assert.Equal(new[] { true, true, true, false, false }, pips.Select(p => p.activeSelf));

            rest.SetBuddy(me, bob, true);
            Engine.Step();
            Assert.Equal("2", friends.text);
            rest.SetBuddy(me, ann, false);
            Engine.Step();
            Assert.Equal("1", friends.text);
            var account = new UserAccountContent();
            CoreApplication.Instance.CommunityHub.AddContent(account);
            account.LogOut();
            Engine.RunUntil(() => false, 3);
            Assert.False(friendCount.activeSelf);
            Assert.Equal("", rank.text);
            Assert.DoesNotContain(pips, p => p.activeSelf);
        }
    }
}
