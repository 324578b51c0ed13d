/*
 * Drives the lobby's game list, quick play, join, leave and forfeit controls against the test game
 * server. Each test checks both the rows the list shows and the seats the server records. lobby
 * boots, optionally logs out, builds the prompter, house selection, game list and lobby manager,
 * then steps three times. The tests then create tables on the server, call Refresh or wait for the
 * list, and find rows by their shown name. table packs a six-seat configuration, shownPrompt reads
 * the open prompt's text, and seated checks the server's player list for a game.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AsmodeeNet.Foundation;
using AsmodeeNet.Network;
using AsmodeeNet.Network.ScalableServer;
using com.daysofwonder;
using com.daysofwonder.async;
using Google.Protobuf;
using iron.asmodee;
using iron.asmodee.analytics;
using iron.client.prompt;
using iron.client.prompt.behaviours;
using iron.match.create;
using IronCanis.data;
using IronCanis.networking.protobuf;
using solnerex.core.animation;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Iron.Tests.LandingTests;
using static Iron.Tests.PromptTests;
using static Iron.Tests.StoreTests;

namespace Iron.Tests
{
    public class LobbyTableTests : EngineTest
    {
        /// <summary>
        /// These fields are set by lobby, which each test calls first; they are null until then.
        /// </summary>
        private GenericPrompter prompter;
        private LobbyGameList list;
        private GameServer server;

        // One row of the list as the scene's template holds it.
        private static SubscriptionProvider rowTemplate()
        {
            // The parent is inactive, so the template row's renderers never wake on their own.
            var prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            var row = Add<SubscriptionProvider>("Row", prefabs.transform);
            Add<TextMeshProUGUI>("Name", row.transform).gameObject.AddComponent<LobbyGameNameRenderer>();
            Add<TextMeshProUGUI>("Count", row.transform).gameObject.AddComponent<LobbyGamePlayerCountRenderer>();
            Set(Add<LobbyGamePasswordVisibilityRenderer>("Lock", row.transform), "passwordObject", Child("LockIcon", row.transform));
            Set(Add<LobbyYourTurnRenderer>("Turn", row.transform), "yourTurn", Child("TurnIcon", row.transform));
            Set(Add<LobbyLeaveGameButton>("Leave", row.transform), "leaveGameButton", Child("LeaveButton", row.transform));
            Set(Add<LobbyGameForfeitButton>("Forfeit", row.transform), "forfeitButton", Child("ForfeitButton", row.transform));
            var panel = Add<LobbyEnterPasswordPanel>("Password", row.transform);
            Set(panel, "passwordInput", Add<TMP_InputField>("Input", panel.transform));
            // The panel starts hidden. For a locked table the join button must show it, since the
            // test finds it with GetComponentInChildren, which skips inactive objects.
            panel.gameObject.SetActive(false);
            var join = Add<Button>("Join", row.transform).gameObject.AddComponent<LobbyJoinGameButton>();
            Set(join, "buttonText", Add<TextMeshProUGUI>("JoinText", join.transform));
            Set(join, "enterPasswordPanel", panel);
            Set(join, "productAnimator", Add<Animator>("Products", row.transform));
            return row;
        }

        private void lobby(bool signIn = true)
        {
            Boot();
            // Logging out after boot leaves the lobby to open with no authenticated player.
            if (!signIn)
            {
                LogOut();
            }
            prompter = Prompter();
            server = CoreApplication.Instance.ScalableServerManager.Server;
            Add<OnlineHouseSelection>("Houses");
            list = Add<LobbyGameList>("Games", null, l =>
            {
                Set(l, "gameTemplate", rowTemplate());
                // TriggeredEvents is added on the list's own object and wired as its
                // returnToLobby.
                Set(l, "returnToLobby", l.gameObject.AddComponent<TriggeredEvents>());
            });
            Add<LobbyManager>("Lobby");
            // The condition is never true, so this runs three steps for the components to start
            // before the test goes on.
            Engine.RunUntil(() => false, 3);
        }

        private static Player me => CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.AuthenticatedPlayer;

        // A table of six seats; the seats no AI takes are open (player id 0).
        private static GameConfiguration table(string name, bool isPrivate = false, IronGameConfiguration iron = null)
        {
            // With no configuration given, a new one is used, with no AI players.
            iron ??= new IronGameConfiguration();
            // Fills the seats the AIs leave: four AIs get two human seats, no AIs get six.
            iron.HumanPlayers.AddRange(Enumerable.Range(0, 6 - iron.AiPlayers.Count).Select(i => new IronHumanPlayer()));
            // Data carries the game's own configuration as protobuf bytes; FirstPlayer is 1 and
            // MaxPlayers is 6.
            return new GameConfiguration { Name = name, MaxPlayers = 6, FirstPlayer = 1, Private = isPrivate, Data = iron.ToByteString() };
        }

        /// <summary>
        /// Only active children count, so hidden rows are skipped. Returns null when no shown row
        /// has this name.
        /// </summary>
        private Transform row(string name) => list.transform.Cast<Transform>()
            .FirstOrDefault(r => r.gameObject.activeSelf && r.Find("Name").GetComponent<TMP_Text>().text == name);

        /// <summary>
        /// Returns null unless a prompt behaviour is shown, so leftover text is never taken for an
        /// open prompt.
        /// </summary>
        private string shownPrompt() => Shown<GenericPromptBehaviour>(prompter) == null ? null : Shown<TMP_Text>(prompter)?.text;

        /// <summary>
        /// Players are matched by WWWId. For a game the server no longer has, ?. yields null and
        /// null == true is false, so the result is false.
        /// </summary>
        private static bool seated(GameServer server, long gameId, Player player) =>
            server.Find(gameId)?.Details.Players.Any(p => p.WWWId == player.WWWId) == true;

        [Fact]
        public void TheLobbyIsEnteredWithItsAnalyticsAndLeftWhenDisabled()
        {
            lobby();
            Assert.Contains(me, server.LobbyPlayers);
            // Entering the lobby must log exactly one LOBBY_START analytics event.
            Assert.Single(CoreApplication.Instance.AnalyticsManager.Events, e => e.Key == "LOBBY_START");
            // Disabling the manager's object must remove me from the server's lobby players.
            UnityEngine.Object.FindObjectOfType<LobbyManager>().gameObject.SetActive(false);
            Assert.DoesNotContain(me, server.LobbyPlayers);
        }

        [Fact]
        public void WithoutSignInTheListAsksToSignIn()
        {
            lobby(signIn: false);
            // The list runs its sign-in check within 100 steps and prompts for sign-in.
            Assert.True(Engine.RunUntil(() => shownPrompt() == "You are not signed in. Please sign in to play online.", 100));
        }

        [Fact]
        public void TheListShowsOpenTablesAndMyGamesAndStartsAFullTableIHost()
        {
            lobby();
            Player bob = server.Connect(50, "Bob"), cid = server.Connect(51, "Cid");
            // Bob's table is private with a password, and only Bob sits at it.
            GameDetails open = server.CreateGame(bob, table("Bob's table", isPrivate: true), "secret");
            // Four AIs leave two human seats: me as host and one open seat.
            GameDetails mine = server.CreateGame(me, table("My table", iron: new IronGameConfiguration { AiPlayers = { new IronAIPlayer { Difficulty = 1 }, new IronAIPlayer { Difficulty = 2 }, new IronAIPlayer(), new IronAIPlayer() } }), "");
            GameDetails playing = server.CreateGame(cid, table("Running"), "");
            server.JoinGame(me, playing.GameId, "", null);
            server.StartGame(playing.GameId);
            // Refresh is called after the games changed, and the rows are awaited below.
            list.Refresh();
            Assert.True(Engine.RunUntil(() => row("Bob's table") != null && row("Running") != null, 100));

            Assert.True(row("Bob's table").Find("LockIcon").gameObject.activeSelf);
            // Only Bob sits at this table and it has no AI, so the count reads 1/6.
            Assert.Equal("1/6", row("Bob's table").Find("Count").GetComponent<TMP_Text>().text);
            Assert.True(row("Running").Find("ForfeitButton").gameObject.activeSelf);
            Assert.False(row("Running").Find("LeaveButton").gameObject.activeSelf);
            Assert.True(row("My table").Find("LeaveButton").gameObject.activeSelf);

            // With Cid in the last open seat my table is full. The test waits until it is playing
            // and its row is gone.
            server.JoinGame(cid, mine.GameId, "", null);
            Assert.True(Engine.RunUntil(() => server.Find(mine.GameId).Status == GameStatus.StatusPlaying, 100));
            Assert.True(Engine.RunUntil(() => row("My table") == null, 100));
        }

        [Fact]
        public void QuickPlayJoinsAFreePublicSeatElseCreatesTheDefaultGame()
        {
            lobby();
            var quick = Add<LobbyQuickPlayController>("QuickPlay");
            Player bob = server.Connect(50, "Bob");
            // A private table with a password must be passed over, even though it has free seats.
            GameDetails closed = server.CreateGame(bob, table("Closed", isPrivate: true), "pw");
            GameDetails open = server.CreateGame(bob, table("Open"), "");
            // The condition is checked for up to 400 steps while the open table's row appears.
            Assert.True(Engine.RunUntil(() => row("Open") != null, 400));

            quick.Event_QuickPlay();
            Assert.True(Engine.RunUntil(() => seated(server, open.GameId, me), 100));
            Assert.False(seated(server, closed.GameId, me));

            server.LeaveGame(me, open.GameId);
            server.LeaveGame(bob, open.GameId);
            Assert.True(Engine.RunUntil(() => row("Open") == null, 400));
            quick.Event_QuickPlay();
            // The new game is recognised by my being its first player, and it must have six seats.
            Assert.True(Engine.RunUntil(() => server.Games.Any(g => g.Details.Players[0].WWWId == me.WWWId), 100));
            Assert.Equal(6, server.Games.Single(g => g.Details.Players[0].WWWId == me.WWWId).Details.Configuration.MaxPlayers);
        }

        [Fact]
        public void JoiningChecksExpansionsPasswordAndHouse()
        {
            lobby();
            Player bob = server.Connect(50, "Bob");
            // Each of the three tables blocks or gates a join for its own reason: an expansion, a
            // password, a taken house.
            GameDetails crows = server.CreateGame(bob, table("Crows", iron: new IronGameConfiguration { ExpansionFlags = IronGameConfiguration.Types.Expansions.FeastForCrows }), "");
            GameDetails locked = server.CreateGame(bob, table("Locked", isPrivate: true), "secret");
            // The last argument is Bob's user data, naming Stark as his house at Houses.
            GameDetails houses = server.CreateGame(bob, table("Houses", iron: new IronGameConfiguration { IsHouseSelectionEnabled = true }), "", new IronHumanPlayer { PlayerId = 50, House = House.Stark }.ToByteArray());
            Assert.True(Engine.RunUntil(() => row("Houses") != null, 400));

            row("Crows").GetComponentInChildren<LobbyJoinGameButton>().Event_JoinGame();
            Assert.True(row("Crows").Find("Products").GetComponent<Animator>().GetBool("AFFC"));

            row("Locked").GetComponentInChildren<LobbyJoinGameButton>().Event_JoinGame();
            var panel = row("Locked").GetComponentInChildren<LobbyEnterPasswordPanel>();
            // One step so the password panel is up before its input is filled.
            Engine.Step();
            panel.GetComponentInChildren<TMP_InputField>().text = "guess";
            panel.Event_ConfirmPassword();
            // A wrong password raises a prompt and leaves me unseated. Choice 0 closes the prompt
            // before the retry.
            Assert.True(Engine.RunUntil(() => shownPrompt() == "The password is wrong.", 100));
            Shown<GenericPromptBehaviour>(prompter).Event_Resolve(0);
            panel.GetComponentInChildren<TMP_InputField>().text = "secret";
            panel.Event_ConfirmPassword();
            Assert.True(Engine.RunUntil(() => seated(server, locked.GameId, me), 100));

            // Bob already holds Stark at Houses, so choosing Stark here must be refused.
            Set(UnityEngine.Object.FindObjectOfType<OnlineHouseSelection>(), "selectedHouse", FamilyHouses.Stark);
            row("Houses").GetComponentInChildren<LobbyJoinGameButton>().Event_JoinGame();
            Assert.True(Engine.RunUntil(() => shownPrompt() == "That house has already been taken.", 400));
            Assert.False(seated(server, crows.GameId, me));
            Assert.False(seated(server, houses.GameId, me));
        }

        [Fact]
        public void AFriendsInvitationIsAcceptedOrDeclinedFromItsRowAndTheFifteenthGameIsRefused()
        {
            lobby();
            Player bob = server.Connect(50, "Bob");
            // Each friend game is created with me as the only invitee.
            GameDetails invited = server.EngageGameWithFriends(bob, table("Friends", iron: new IronGameConfiguration { IsFriendGame = true }), new[] { me.WWWId });
            GameDetails declined = server.EngageGameWithFriends(bob, table("Declined", iron: new IronGameConfiguration { IsFriendGame = true }), new[] { me.WWWId });
            Assert.True(Engine.RunUntil(() => row("Friends") != null && row("Declined") != null, 100));

            // Leave on an invited row declines it, and the server then no longer has that game.
            row("Declined").GetComponentInChildren<LobbyLeaveGameButton>().Event_LeaveLobbyGame();
            Assert.Null(server.Find(declined.GameId));

            row("Friends").GetComponentInChildren<LobbyJoinGameButton>().Event_JoinGame();
            // Joining the invited game switches the connection to it, and the game is playing.
            Assert.Equal(invited.GameId, CoreApplication.Instance.ScalableServerManager.ServerConnection.SwitchedToGameId);
            Assert.Equal(GameStatus.StatusPlaying, server.Find(invited.GameId).Status);
            for (int i = 0; i < 14; i++)
            {
                server.CreateGame(me, table("Mine" + i), "");
            }
            GameDetails open = server.CreateGame(bob, table("Open"), "");
            Assert.True(Engine.RunUntil(() => row("Open") != null, 400));
            row("Open").GetComponentInChildren<LobbyJoinGameButton>().Event_JoinGame();
            Assert.True(Engine.RunUntil(() => shownPrompt() == "You are already in too many games.", 100));
            Assert.False(seated(server, open.GameId, me));
        }

        [Fact]
        public void LeavingFreesTheSeatAndAForfeitAsksFirst()
        {
            lobby();
            Player bob = server.Connect(50, "Bob");
            GameDetails waiting = server.CreateGame(bob, table("Waiting"), "");
            server.JoinGame(me, waiting.GameId, "", null);
            GameDetails playing = server.CreateGame(bob, table("Running"), "");
            server.JoinGame(me, playing.GameId, "", null);
            server.StartGame(playing.GameId);
            list.Refresh();
            Assert.True(Engine.RunUntil(() => row("Waiting") != null && row("Running") != null, 100));

            // A game still waiting is left at once, with no prompt.
            row("Waiting").GetComponentInChildren<LobbyLeaveGameButton>().Event_LeaveLobbyGame();
            Assert.False(seated(server, waiting.GameId, me));
            row("Running").GetComponentInChildren<LobbyGameForfeitButton>().Event_Forfeit();
            Assert.True(Engine.RunUntil(() => shownPrompt() == "Do you want to forfeit this game? It counts as a loss.", 100));
            // No forfeit is recorded while the prompt is open.
            Assert.Empty(server.Find(playing.GameId).Forfeiters);
            // Choice 1 confirms the forfeit: the row goes and exactly one forfeiter is recorded.
            Shown<GenericPromptBehaviour>(prompter).Event_Resolve(1);
            Assert.True(Engine.RunUntil(() => row("Running") == null, 100));
            Assert.Single(server.Find(playing.GameId).Forfeiters);
        }
    }
}
