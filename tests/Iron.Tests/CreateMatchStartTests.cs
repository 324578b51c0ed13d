using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AsmodeeNet.Foundation;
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

namespace Iron.Tests
{
    // Creating an online game and answering an invitation, through CreateMatchController and GameInvitationListener.
    public class CreateMatchStartTests : IDisposable
    {
        private GenericPrompter prompter;
        private GameServer server;
        private CreateMatchController controller;
        private CreateGamePlayerList list;
        private TMP_InputField gameName;

        public CreateMatchStartTests()
        {
            Engine.Reset();
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "iron-tests-" + Guid.NewGuid().ToString("N"));
        }

        public void Dispose()
        {
            Engine.Reset();
        }

        private static Player me => CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.AuthenticatedPlayer;

        private static T child<T>(GameObject parent, string name) where T : Component
        {
            var gameObject = new GameObject(name);
            gameObject.transform.SetParent(parent.transform);
            return gameObject.AddComponent<T>();
        }

        // Signed in, in the lobby, with its list and analytics, as the lobby scene holds them.
        private void lobby()
        {
            Boot();
            prompter = Prompter();
            server = CoreApplication.Instance.ScalableServerManager.Server;
            Add<TableAnalyticsManager>("TableAnalytics");
            Add<LobbyAnalyticsManager>("LobbyAnalytics");
            var prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            Add<LobbyGameList>("Games", null, l =>
            {
                Set(l, "gameTemplate", child<SubscriptionProvider>(prefabs, "Row"));
                Set(l, "returnToLobby", l.gameObject.AddComponent<TriggeredEvents>());
            });
            CoreApplication.Instance.ScalableServerManager.LobbyWorkflow.EnterLobby(entered => { });
            Engine.RunUntil(() => false, 3);
        }

        // The online create screen: seats, name, password, karma and rank sliders, clock.
        private void createScreen(bool friendGame = false)
        {
            var root = new GameObject("CreateGame");
            root.SetActive(false);
            var provider = root.AddComponent<SubscriptionProvider>();
            controller = root.AddComponent<CreateMatchController>();
            list = child<CreateGamePlayerList>(root, "Players");
            var slots = Enumerable.Range(0, 6).Select(i => child<SubscriptionProvider>(list.gameObject, "Slot" + i)).ToArray();
            var houseMenu = child<MatchCreateHouseContextMenu>(root, "HouseMenu");
            Set(houseMenu, "createMatchProvider", provider);
            Set(houseMenu, "contextMenuProvider", houseMenu.gameObject.AddComponent<SubscriptionProvider>());
            Set(list, "playerSlots", slots);
            Set(list, "houseContextMenu", houseMenu);
            Set(list, "onlineGame", true);
            CreateMatchOptionInput input(string option, bool optional)
            {
                var field = child<CreateMatchOptionInput>(root, option);
                Set(field, "optionInput", field.gameObject.AddComponent<TMP_InputField>());
                Set(field, "matchOption", option);
                Set(field, "optional", optional);
                return field;
            }
            gameName = (TMP_InputField)typeof(CreateMatchOptionInput).GetField("optionInput", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(input("gameName", false));
            input("password", true);
            foreach (string option in new[] { "minKarma", "minRank" })
            {
                var slider = child<CreateMatchSliderText>(root, option);
                Set(slider, "slider", slider.gameObject.AddComponent<Slider>());
                Set(slider, "sliderText", child<TextMeshProUGUI>(slider.gameObject, "Text"));
                Set(slider, "sliderOption", option);
            }
            var clock = child<PlayerClockSetting>(root, "Clock");
            Set(clock, "slider", clock.gameObject.AddComponent<Slider>());
            Set(clock, "playerClockText", child<TextMeshProUGUI>(clock.gameObject, "Text"));
            Set(controller, "startButton", child<Button>(root, "Start"));
            Set(controller, "createMatchProvider", provider);
            Set(controller, "playerList", list);
            Set(controller, "houseSelectionToggle", child<Toggle>(root, "HouseSelection"));
            Set(controller, "anim", root.AddComponent<Animator>());
            root.SetActive(true);
            controller.Event_SetFriendsGame(friendGame);
            Engine.RunUntil(() => false, 3);
        }

        [Fact]
        public void OnlineGameReachesTheLobbyWithTheSeatsAndTheHouseChosen()
        {
            lobby();
            createScreen();
            gameName.text = "Winter";
            list.SetActiveSlot(0);
            list.ChangeActivePlayerHouse(FamilyHouses.Lannister);
            Engine.RunUntil(() => false, 2);
            Assert.True(controller.GetComponentInChildren<Button>().interactable);

            controller.StartOnlineMatch();
            Assert.True(Engine.RunUntil(() => Shown<TMP_Text>(prompter)?.text == "pvp.create.infotext", 100));
            Assert.True(Engine.RunUntil(() => Shown<GenericPromptBehaviour>(prompter) == null, 400));

            GameDetails table = Assert.Single(server.LobbyGames);
            Assert.Equal(("Winter", 6, 6, 240, false), (table.Configuration.Name, table.Configuration.MinPlayers, table.Configuration.MaxPlayers, table.Configuration.Timeout, table.Configuration.Private));
            Assert.Equal(GameConfiguration.Types.GameMode.Asynchronous, table.Configuration.GameMode);
            var iron = IronGameConfiguration.Parser.ParseFrom(table.Configuration.Data);
            Assert.Equal(me.WWWId, iron.CreatedBy);
            Assert.Equal(6, iron.HumanPlayers.Count);
            Assert.Equal((me.WWWId, FamilyHouses.Lannister), (iron.HumanPlayers[0].PlayerId, global::iron.util.FamilyHouseUtil.GetFamilyHouseForProtobufHouse(iron.HumanPlayers[0].House)));
            Assert.Equal(me.WWWId, Assert.Single(table.Players).WWWId);
            Assert.False(controller.GetComponent<Animator>().GetBool("On"));
        }

        [Fact]
        public void TooFewSeatsAreRefusedWithAPrompt()
        {
            lobby();
            createScreen();
            gameName.text = "Winter";
            list.RemoveSlot(5);
            list.RemoveSlot(4);
            list.RemoveSlot(3);
            list.RemoveSlot(2);

            controller.StartOnlineMatch();

            Assert.True(Engine.RunUntil(() => Shown<TMP_Text>(prompter)?.text == "prompts.illegal.playerCount", 100));
            Assert.Empty(server.LobbyGames);
        }

        // A friend invites this player to a three-seat game with an AI; the invitation prompt is shown.
        private GameDetails invited()
        {
            Boot();
            prompter = Prompter();
            server = CoreApplication.Instance.ScalableServerManager.Server;
            Add<GameInvitationListener>("Invitations", null, l => Set(l, "productAnimator", l.gameObject.AddComponent<Animator>()));
            Player friend = server.Connect(77, "Ann");
            var iron = new IronGameConfiguration { IsFriendGame = true };
            iron.AiPlayers.Add(new IronAIPlayer { Difficulty = 2 });
            var configuration = new GameConfiguration { Name = "Friends", FirstPlayer = 1, MaxPlayers = 3, Data = iron.ToByteString() };
            GameDetails game = server.EngageGameWithFriends(friend, configuration, new List<int> { me.WWWId, 0 });
            Assert.True(Engine.RunUntil(() => Shown<FriendMatchInvitePromptBehaviour>(prompter) != null, 100));
            return game;
        }

        [Fact]
        public void AcceptedInvitationIsAnsweredAndTheGameIsPlayed()
        {
            GameDetails game = invited();

            Shown<FriendMatchInvitePromptBehaviour>(prompter).Event_Resolve(2);

            Assert.True(Engine.RunUntil(() => server.Find(game.GameId).Status == GameStatus.StatusPlaying, 100));
            Assert.Equal(game.GameId, CoreApplication.Instance.ScalableServerManager.ServerConnection.SwitchedToGameId);
        }

        [Fact]
        public void DeclineAndBlockCallsTheGameOffAndIgnoresTheHost()
        {
            GameDetails game = invited();

            Shown<FriendMatchInvitePromptBehaviour>(prompter).Event_Resolve(1);

            Assert.True(Engine.RunUntil(() => server.Ignored.TryGetValue(me.WWWId, out var ignored) && ignored.Contains(77), 100));
            Assert.Null(server.Find(game.GameId));
        }

        [Fact]
        public void FriendsGameInvitesTheFriendsWithAnAISeat()
        {
            lobby();
            createScreen(friendGame: true);
            gameName.text = "Friends";
            var cell = new GameObject("Ann").AddComponent<AsmodeeNet.UserInterface.PlayerListModuleCell>();
            cell.Player = server.Connect(77, "Ann");
            var invite = child<AddFriendToMatchListener>(cell.gameObject, "Invite");
            list.SetActiveSlot(1);
            invite.Event_OnFriendClicked();
            list.SetActiveSlot(2);
            list.AddAI(1);
            Engine.RunUntil(() => false, 2);

            controller.StartOnlineMatch();

            GameServer.Game game = Assert.Single(server.Games);
            Assert.Equal(new[] { me.WWWId, 77 }, game.Details.Players.Select(p => p.WWWId));
            Assert.Equal(GameConfiguration.Types.GameMode.Asynchronous, game.Details.Configuration.GameMode);
            Assert.NotNull(game.Invitation);
            var iron = IronGameConfiguration.Parser.ParseFrom(game.Details.Configuration.Data);
            Assert.True(iron.IsFriendGame);
            Assert.Equal(1, Assert.Single(iron.AiPlayers).Difficulty);
            Assert.Equal(2, iron.HumanPlayers.Count);
        }
    }
}
