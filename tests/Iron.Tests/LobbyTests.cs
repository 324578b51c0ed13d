/*
 * Checks the lobby's counters, the player level display and a table row's renderers against the
 * test servers. The first test sets friendships on the REST server and karma and rank on the
 * signed-in player, enters the lobby with one more player, then follows friend changes and a
 * logout. The second test creates a private table with karma and rank requirements and fills a
 * row's data from the lobby list. It checks the row's icons and counts, and that a join is refused
 * until the player's karma and rank meet the table's.
 */
using System.Collections.Generic;
using System.Linq;
using AsmodeeNet.Foundation;
using AsmodeeNet.Network;
using iron.asmodee;
using iron.asmodee.friends;
using iron.asmodee.icons;
using com.daysofwonder.async;
using Google.Protobuf;
using IronCanis.networking.protobuf;
using solnerex.core.data.composition;
using TMPro;
using UnityEngine;
using Xunit;
using static Iron.Tests.LandingTests;
using static Iron.Tests.PromptTests;

namespace Iron.Tests
{
    public class LobbyTests : EngineTest
    {
        /// <summary>
        /// A bare text on its own object, passed to renderers by reference.
        /// </summary>
        private static TMP_Text text(string name) => new GameObject(name).AddComponent<TextMeshProUGUI>();

        // The lobby opens for the account signed in at boot and shows its friend count at once.
        [Fact]
        public void CountsAndMyLevelFollowTheServer()
        {
            Boot();
            ScalableServerManager servers = CoreApplication.Instance.ScalableServerManager;
            var rest = CoreApplication.Instance.RestServer;
            int me = CoreApplication.Instance.OAuthGate.UserDetails.UserId;
            int ann = rest.Account("Ann").UserId, bob = rest.Account("Bob").UserId;
            // Ann becomes my friend before any renderer exists.
            rest.SetBuddy(me, ann, true);
            Engine.Step();
            // Karma 45 lights three of the five pips. A rank score of 1523.9 shows as Rank 1523,
            // cut to a whole number rather than rounded.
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
            // The level setter sits under the provider and is given it. The level renderer is
            // another child of the same provider.
            var level = Add<SubscriptionProvider>("Level", null, p => Add<SetPlayerLevelData>("Setter", p.transform, s => Set(s, "provider", p)));
            Add<PlayerLevelRenderer>("LevelRenderer", level.transform, r => { Set(r, "rankText", rank); Set(r, "karmaPips", pips); });

            servers.LobbyWorkflow.EnterLobby(entered => { });
            servers.Server.EnterLobby(servers.Server.Connect(bob, "Bob"));
            Engine.RunUntil(() => false, 5);

            Assert.Equal("2 players online", online.text);
            Assert.Equal("1", friends.text);
            Assert.True(friendCount.activeSelf);
            Assert.Equal("Rank 1523", rank.text);
            Assert.Equal(new[] { true, true, true, false, false }, pips.Select(p => p.activeSelf));

            // Each friend change shows after a single step: adding Bob gives 2, removing Ann gives
            // 1.
            rest.SetBuddy(me, bob, true);
            Engine.Step();
            Assert.Equal("2", friends.text);
            rest.SetBuddy(me, ann, false);
            Engine.Step();
            Assert.Equal("1", friends.text);
            // After logout the friend count is hidden, the rank text is empty and every pip is
            // off.
            LogOut();
            Engine.RunUntil(() => false, 3);
            Assert.False(friendCount.activeSelf);
            Assert.Equal("", rank.text);
            Assert.DoesNotContain(pips, p => p.activeSelf);
        }

        [Fact]
        public void ARowDrawsALobbyTableWithItsSettingsAndSeats()
        {
            Boot();
            ScalableServerManager servers = CoreApplication.Instance.ScalableServerManager;
            // One AI at difficulty 2 and five human seats, six in all.
            var iron = new IronGameConfiguration { TidesOfBattle = true, ExpansionFlags = IronGameConfiguration.Types.Expansions.FeastForCrows, AiPlayers = { new IronAIPlayer { Difficulty = 2 } } };
            iron.HumanPlayers.AddRange(Enumerable.Range(0, 5).Select(i => new IronHumanPlayer()));
            // Private with a password, karma 30 and rank score 600 required. Timeout 0 must show
            // the clock as Off.
            var configuration = new GameConfiguration { Name = "Crows", MaxPlayers = 6, Private = true, MinKarma = 30, MinRankscore = 600, Timeout = 0, Data = iron.ToByteString() };
            servers.Server.CreateGame(servers.Server.Connect(50, "Bob"), configuration, "pw");
            IList<GameDetails> lobby = null;
            // Subscribed before entering, so lobby stays null until the first list arrives.
            servers.LobbyWorkflow.LobbyGamesUpdated += games => lobby = games;
            servers.LobbyWorkflow.EnterLobby(entered => { });
            Assert.True(Engine.RunUntil(() => lobby != null, 10));

            var row = Add<SubscriptionProvider>("Row");
            TMP_Text name = text("Name"), clock = text("Clock"), count = text("Count");
            foreach (TMP_Text shown in new[] { name, clock, count })
            {
                shown.transform.SetParent(row.transform);
            }
            name.gameObject.AddComponent<LobbyGameNameRenderer>();
            clock.gameObject.AddComponent<LobbyGameClockRenderer>();
            count.gameObject.AddComponent<LobbyGamePlayerCountRenderer>();
            GameObject lockIcon = Child("Lock", row.transform), crows = Child("Crows", row.transform), dragons = Child("Dragons", row.transform),
                karma = Child("Karma", row.transform), ranked = Child("Ranked", row.transform), tides = Child("Tides", row.transform);
            Add<LobbyGamePasswordVisibilityRenderer>("LockRenderer", row.transform, r => Set(r, "passwordObject", lockIcon));
            Add<LobbyFeastForCrowsIconRenderer>("CrowsRenderer", row.transform, r => Set(r, "feastForCrowsObject", crows));
            Add<LobbyDanceWithDragonsIconRenderer>("DragonsRenderer", row.transform, r => Set(r, "danceWithDragonsObject", dragons));
            Add<LobbyKarmaIconRenderer>("KarmaRenderer", row.transform, r => Set(r, "karmaObject", karma));
            Add<LobbyRankedIconRenderer>("RankedRenderer", row.transform, r => Set(r, "rankedObject", ranked));
            Add<LobbyTidesOfBattleIconRenderer>("TidesRenderer", row.transform, r => Set(r, "tidesOfBattleObject", tides));
            GameDetails table = lobby.Single();
            var details = new GameDetailsComponent(table.GameId, table.Configuration, false);
            var seats = new GamePlayersComponent(table);
            // The row's data is composed from the table's details and its seats, which the
            // renderers then draw.
            row.Data = new DataComposition(details, seats);
            Engine.RunUntil(() => false, 3);

            Assert.Equal("Crows", name.text);
            Assert.Equal("Off", clock.text);
            // Only the dragons icon is off, since only the crows expansion flag is set.
            Assert.Equal(new[] { true, true, false, true, true, true }, new[] { lockIcon, crows, dragons, karma, ranked, tides }.Select(o => o.activeSelf));
            // Bob and the AI fill 2 of the 6 seats.
            Assert.Equal("2/6", count.text);

            LobbyJoinDeniedRequest.Types.JoinError? refused = null;
            servers.LobbyWorkflow.JoinGame((error, denied, joined) => refused = denied, table.GameId, "pw", null);
            Engine.RunUntil(() => false, 3);
            // With the player's karma and rank as boot left them, the join is refused for low
            // karma.
            Assert.Equal(LobbyJoinDeniedRequest.Types.JoinError.KarmaTooLow, refused);
            // Karma 50 and rank score 700 clear the table's 30 and 600, so the same join succeeds.
            servers.AuthenticationWorkflow.AuthenticatedPlayer.Karma = 50;
            servers.AuthenticationWorkflow.AuthenticatedPlayer.RankScore = 700;
            servers.LobbyWorkflow.JoinGame((error, denied, joined) => refused = denied, table.GameId, "pw", null);
            Engine.RunUntil(() => false, 3);
            Assert.Null(refused);
            // The seats are updated from the latest lobby list, which now includes me: 3/6, with
            // the local player marked as in the game.
            seats.UpdateWith(table.Configuration, lobby.Single().Players.ToList(), lobby.Single().UserData);
            Engine.RunUntil(() => false, 3);
            Assert.Equal("3/6", count.text);
            Assert.True(seats.LocalPlayerInGame);
        }
    }
}
