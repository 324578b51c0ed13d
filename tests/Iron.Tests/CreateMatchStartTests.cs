/*
 * Drives online game creation, the phone wizard, prelude and campaign starts, and friend
 * invitations end to end against the engine's in-process GameServer. The helpers build each screen
 * by hand: they wire serialized fields through Set while the root is inactive, then activate it
 * and step the engine. Tests then inspect the server's lobby games, invitations and the
 * IronGameConfiguration bytes stored in GameConfiguration.Data. lobby() or invited() must run
 * before anything that reads prompter, server or me, because they boot and fill those fields.
 * Prelude tests go through Played, which waits for the playmat scene and reads back the started
 * match's init data.
 */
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
using iron.client.prompt;
using iron.client.prompt.behaviours;
using iron.match;
using iron.match.create;
using IronCanis.match;
using Canis.attributes;
using Canis.messages;
using Canis.messages.effect;
using Canis.utils.ids;
using iron.match.animation;
using solnerex.core.match.selection.filtering;
using IronCanis.data.attributes;
using IronCanis.networking.messages.effect;
using solnerex.core;
using solnerex.core.match;
using solnerex.core.device;
using iron.util;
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
    public class CreateMatchStartTests : EngineTest
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so these fields hold only what the current
        /// test's helpers put in them.
        /// </summary>
        private GenericPrompter prompter;
        private GameServer server;
        private CreateMatchController controller;
        private CreateGamePlayerList list;
        private TMP_InputField gameName;

        /// <summary>
        /// This is read again on each use, so it is the player the authentication workflow holds at
        /// that moment, and it is only meaningful after Boot.
        /// </summary>
        private static Player me => CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.AuthenticatedPlayer;

        // Signed in, in the lobby, with its list and analytics, as the lobby scene holds them.
        private void lobby()
        {
            Boot();
            prompter = Prompter();
            server = CoreApplication.Instance.ScalableServerManager.Server;
            // The row template sits under an inactive parent, so the template itself never becomes
            // active in the scene.
            var prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            Add<LobbyGameList>("Games", null, l =>
            {
                Set(l, "gameTemplate", Add<SubscriptionProvider>("Row", prefabs.transform));
                Set(l, "returnToLobby", l.gameObject.AddComponent<TriggeredEvents>());
            });
            // The entry callback is ignored; the fixed steps on the next line give the lobby time
            // to settle instead.
            CoreApplication.Instance.ScalableServerManager.LobbyWorkflow.EnterLobby(entered => { });
            // A predicate that is never true makes RunUntil simply advance the given count, here
            // 3, and its result is ignored.
            Engine.RunUntil(() => false, 3);
        }

        // The online create screen: seats, name, password, karma and rank sliders, clock.
        private void createScreen(bool friendGame = false, bool phone = false)
        {
            // The root stays inactive while fields are set, so Unity does not run the components'
            // Awake and OnEnable until the wiring is complete at the activation below.
            var root = new GameObject("CreateGame");
            root.SetActive(false);
            var provider = root.AddComponent<SubscriptionProvider>();
            controller = phone ? root.AddComponent<CreatePhoneMatchController>() : root.AddComponent<CreateMatchController>();
            list = Add<CreateGamePlayerList>("Players", root.transform);
            // Six slots give the six seats that the online test later finds as MinPlayers,
            // MaxPlayers and human players.
            var slots = Enumerable.Range(0, 6).Select(i => Add<SubscriptionProvider>("Slot" + i, list.transform)).ToArray();
            var houseMenu = Add<MatchCreateHouseContextMenu>("HouseMenu", root.transform);
            Set(houseMenu, "createMatchProvider", provider);
            Set(houseMenu, "contextMenuProvider", houseMenu.gameObject.AddComponent<SubscriptionProvider>());
            Set(list, "playerSlots", slots);
            Set(list, "houseContextMenu", houseMenu);
            Set(list, "onlineGame", true);
            // The local function builds one text option bound to a match option key; optional
            // marks whether an empty value is allowed.
            CreateMatchOptionInput input(string option, bool optional)
            {
                var field = Add<CreateMatchOptionInput>(option, root.transform);
                Set(field, "optionInput", field.gameObject.AddComponent<TMP_InputField>());
                Set(field, "matchOption", option);
                Set(field, "optional", optional);
                return field;
            }
            // The name field is kept so tests can type into it; the phone test shows the start
            // button stays disabled while it is empty.
            gameName = input("gameName", false).GetComponent<TMP_InputField>();
            input("password", true);
            foreach (string option in new[] { "minKarma", "minRank" })
            {
                var slider = Add<CreateMatchSliderText>(option, root.transform);
                Set(slider, "slider", slider.gameObject.AddComponent<Slider>());
                Set(slider, "sliderText", Add<TextMeshProUGUI>("Text", slider.transform));
                Set(slider, "sliderOption", option);
            }
            var clock = Add<PlayerClockSetting>("Clock", root.transform);
            Set(clock, "slider", clock.gameObject.AddComponent<Slider>());
            Set(clock, "playerClockText", Add<TextMeshProUGUI>("Text", clock.transform));
            Set(controller, "startButton", Add<Button>("Start", root.transform));
            Set(controller, "createMatchProvider", provider);
            Set(controller, "playerList", list);
            Set(controller, "houseSelectionToggle", Add<Toggle>("HouseSelection", root.transform));
            Set(controller, "anim", root.AddComponent<Animator>());
            if (phone)
            {
                // The wizard runs after every option control exists, because its second page
                // collects them from the root, and before activation.
                wizard(root);
            }
            root.SetActive(true);
            // The friend flag is set only after activation, so the controller's enable-time setup
            // has already run.
            controller.Event_SetFriendsGame(friendGame);
            Engine.RunUntil(() => false, 3);
        }

        [Fact]
        public void OnlineGameReachesTheLobbyWithTheSeatsAndTheHouseChosen()
        {
            lobby();
            createScreen();
            gameName.text = "Winter";
            // Seat 0 is made active so the house change lands on it; seat 0 becomes the creator's
            // entry in HumanPlayers.
            list.SetActiveSlot(0);
            list.ChangeActivePlayerHouse(FamilyHouses.Lannister);
            Engine.RunUntil(() => false, 2);
            // The start button is enabled once a name and a seated house are present.
            Assert.True(controller.GetComponentInChildren<Button>().interactable);

            controller.StartOnlineMatch();
            // The creation prompt must appear and then close; the second wait ends only when no
            // prompt is shown.
            Assert.True(Engine.RunUntil(() => Shown<TMP_Text>(prompter)?.text == "Creating your game...", 100));
            Assert.True(Engine.RunUntil(() => Shown<GenericPromptBehaviour>(prompter) == null, 400));

            GameDetails table = Assert.Single(server.LobbyGames);
            // Grouping the five configuration values into one tuple checks them all in a single
            // assertion.
            Assert.Equal(("Winter", 6, 6, 240, false), (table.Configuration.Name, table.Configuration.MinPlayers, table.Configuration.MaxPlayers, table.Configuration.Timeout, table.Configuration.Private));
            Assert.Equal(GameConfiguration.Types.GameMode.Asynchronous, table.Configuration.GameMode);
            // The game-specific settings travel as protobuf bytes in Data and are parsed back here
            // to see what the client sent.
            var iron = IronGameConfiguration.Parser.ParseFrom(table.Configuration.Data);
            Assert.Equal(me.WWWId, iron.CreatedBy);
            Assert.Equal(6, iron.HumanPlayers.Count);
            Assert.Equal((me.WWWId, FamilyHouses.Lannister), (iron.HumanPlayers[0].PlayerId, global::iron.util.FamilyHouseUtil.GetFamilyHouseForProtobufHouse(iron.HumanPlayers[0].House)));
            // Only the creator is seated on the server side, even though six human seats are
            // configured.
            Assert.Equal(me.WWWId, Assert.Single(table.Players).WWWId);
            // The create screen's animator flag "On" is off once the game is made.
            Assert.False(controller.GetComponent<Animator>().GetBool("On"));
        }

        // The phone's two pages: the seats, then the rest; past the last page the game is created.
        private void wizard(GameObject root)
        {
            // The label gives the wizard a text to write its button key into; includeInactive is
            // needed because the root is still inactive here.
            Add<TextMeshProUGUI>("Label", controller.GetComponentInChildren<Button>(true).transform);
            // The page type is a private nested class, so it is reached by reflection and its List
            // type is built with MakeGenericType.
            Type pageType = typeof(CreatePhoneMatchController).GetNestedType("MatchConfigurePage", System.Reflection.BindingFlags.NonPublic);
            var pages = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(pageType));
            // Page 0 holds the player list alone, and page 1 holds every other
            // IConfigureMatchOptions under the root, inactive ones included.
            foreach (var (number, containers) in new[] { (0, new List<GameObject> { list.gameObject }), (1, root.GetComponentsInChildren<IConfigureMatchOptions>(true).Where(c => c != list).Select(c => ((Component)c).gameObject).ToList()) })
            {
                object page = Activator.CreateInstance(pageType);
                Set(page, "Page", number);
                Set(page, "ConfigurerContainers", containers);
                pages.Add(page);
            }
            Set(controller, "expansionMatchConfigurePages", pages);
            Set(controller, "animator", controller.GetComponent<Animator>());
            // These two keys are the labels the phone test reads on the start button.
            Set(controller, "defaultButtonTextKey", "create.next");
            Set(controller, "lastPageButtonTextKey", "create.create");
            var next = new UnityEngine.Events.UnityEvent();
            // Moving past the last page raises this event, which calls StartOnlineMatch and
            // creates the game.
            next.AddListener(controller.StartOnlineMatch);
            Set(controller, "onMoveNextScreen", next);
        }

        [Fact]
        public void PhoneWizardAsksForTheNameOnItsLastPageAndCreatesTheGameWithEveryPagesOptions()
        {
            lobby();
            createScreen(phone: true);
            var phone = (CreatePhoneMatchController)controller;
            var start = controller.GetComponentInChildren<Button>();
            Assert.Equal("create.next", start.GetComponentInChildren<TMP_Text>().text);

            // The first move forward shows the live-game prompt, and resolving it with 1 lets the
            // wizard reach its last page.
            phone.Event_MoveNextPage();
            Assert.True(Engine.RunUntil(() => Shown<TMP_Text>(prompter)?.text.StartsWith("In a live game, everyone plays at the same time.") == true, 100));
            Shown<GenericPromptBehaviour>(prompter).Event_Resolve(1);
            Engine.RunUntil(() => false, 2);
            Assert.Equal("create.create", start.GetComponentInChildren<TMP_Text>().text);
            // On the last page the button is disabled because the name is still empty.
            Assert.False(start.interactable);
            // Moving back and then forward again checks that the label follows the page in both
            // directions.
            phone.Event_MovePrevPage();
            Assert.Equal("create.next", start.GetComponentInChildren<TMP_Text>().text);
            phone.Event_MoveNextPage();
            gameName.text = "Winter";
            Engine.RunUntil(() => false, 2);
            Assert.True(start.interactable);

            phone.Event_MoveNextPage();
            // Moving past the last page creates the game, so the lobby list grows to one entry.
            Assert.True(Engine.RunUntil(() => server.LobbyGames.Count == 1, 400));
            Assert.Equal(("Winter", 6), (server.LobbyGames[0].Configuration.Name, server.LobbyGames[0].Configuration.MaxPlayers));
            // The whole create screen is deactivated after creation.
            Assert.False(controller.gameObject.activeSelf);
        }

        // The managers a match finds, kept across the scene load; runs until the match plays and returns what it was started with.
        internal static IronMatchInitData Played(Action start)
        {
            start();
            // A match only counts as started once the active scene is the playmat, and the wait
            // allows up to 300 steps.
            Assert.True(Engine.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == iron.scenes.SceneNames.Playmat, 300));
            // The cast holds because the matches started here come from IronMatchInitData
            // templates.
            return (IronMatchInitData)Finder.FindOrThrow<IronBaseMatch>().Match.matchInitData;
        }

        // A scenario's template as the provider holds it: my seat as Stark, then an AI seat for each house given.
        private static IronMatchInitData template(string scenario, params FamilyHouses[] ai)
        {
            // GameID(0) is a placeholder id for the template; the assertions below read the id the
            // started match actually received.
            var template = new IronMatchInitData(new GameID(0)) { scenarioID = scenario };
            // The human seat has a null account in the template; the tutorial test checks that it
            // stays null after a start.
            template.AddIronPlayer(new IronPlayerMatchInitData("Me", null) { StartingHouse = FamilyHouses.Stark });
            foreach (FamilyHouses house in ai)
            {
                template.AddIronPlayer(new IronPlayerMatchInitData(1) { StartingHouse = house });
            }
            return template;
        }

        [Fact]
        public void TutorialStartsFromTheProvidersTemplateWithTheSignedInPlayerOnTheHumanSeat()
        {
            Boot();
            var template = CreateMatchStartTests.template("Tutorial01", FamilyHouses.Lannister);
            // The provider is configured through the callback, with an empty campaign list so the
            // tutorial is found in matches.
            Add<IronMatchProvider>("Matches", null, p => { p.matches = new List<IronMatchInitData> { template }; p.campaigns = new List<IronMatchInitData>(); });

            IronMatchInitData started = Played(() => Add<CreatePreludeMatchController>("Prelude").StartPreludeMatch("Tutorial01"));

            // isTutorial comes back as "True", while isCampaign falls back to the "false" default.
            Assert.Equal(("Tutorial01", "True", "false"), (started.scenarioID, started.ValueForOption("isTutorial", "false"), started.ValueForOption("isCampaign", "false")));
            // The human seat takes the signed-in account and the AI seat a default AccountID, each
            // keeping its template house.
            Assert.Equal(new[] { (new AccountID(me.WWWId), FamilyHouses.Stark), (new AccountID(), FamilyHouses.Lannister) }, started.ironPlayers.Select(p => (p.accountID, p.StartingHouse)));
            // The random seed equals the game id the match was given.
            Assert.Equal(started.gameID._ID, started.randomSeed);
            // The template's own seat still has a null account, so starting did not write into the
            // template object.
            Assert.Null(template.ironPlayers[0].accountID);
        }

        [Fact]
        public void SavedCampaignResumesWithTheSavedGameAndTheSavedAIAccountsOnTheirHouses()
        {
            Boot();
            // Signing out makes the campaign start without an authenticated player; the human
            // account below comes from the device identifier instead.
            LogOut();
            var saved = new IronGameState { GameId = 55, Configuration = new IronGameConfiguration() };
            saved.Configuration.AiPlayers.Add(new IronAIPlayer { AccountId = 9, House = House.Lannister });
            Directory.CreateDirectory(Path.GetDirectoryName(IronPaths.GetGamePath("Campaign02")));
            // The saved state is written where IronPaths expects Campaign02's game, so starting
            // the campaign finds it.
            File.WriteAllBytes(IronPaths.GetGamePath("Campaign02"), saved.ToByteArray());
            var template = CreateMatchStartTests.template("Campaign02", FamilyHouses.Lannister);
            Add<IronMatchProvider>("Matches", null, p => { p.matches = new List<IronMatchInitData>(); p.campaigns = new List<IronMatchInitData> { template }; });
            Engine.Step();

            IronMatchInitData started = Played(() => Add<CreatePreludeMatchController>("Prelude").StartPreludeMatch("Campaign02"));

            // Both the game id and the seed come from the saved GameId 55, and the match is
            // flagged as a reconnect.
            Assert.Equal((55L, 55, true, "True"), (started.gameID._ID, started.randomSeed, started.IsReconnect, started.ValueForOption("isCampaign", "")));
            // The human seat's account is the device ID's hash, and the AI seat keeps the saved
            // account 9.
            Assert.Equal(new[] { new AccountID(DeviceUniqueIdentifier.ID.GetHashCode()), new AccountID(9) }, started.ironPlayers.Select(p => p.accountID));
        }

        // The scenario of the template started as the prelude screen starts it, run until it plays on the playmat,
        // whose scene holds the selection and its filter.
        private static IronBaseMatch prelude(IronMatchInitData template)
        {
            Add<IronMatchProvider>("Matches", null, p => { p.matches = new List<IronMatchInitData> { template }; p.campaigns = new List<IronMatchInitData>(); });
            // The prelude is started by scenario id, so the provider must hold the template under
            // that id.
            Played(() => Add<CreatePreludeMatchController>("Prelude").StartPreludeMatch(template.scenarioID));
            IronBaseMatch match = MatchTests.playmat();
            // The filter is added after the playmat is reached, because it belongs to that scene.
            Add<IronSelectionFilter>("Filter");
            return match;
        }

        // The tutorial's AI seats, given the empty account, play under an account each, so a combat
        // between them fills both sides of the combat panel.
        [Fact]
        public void ThreeSeatTutorialHasAnAccountForEachSeatAndItsAICombatFillsThePanel()
        {
            Boot();
            IronMatch engine = prelude(template("Tutorial03", FamilyHouses.Lannister, FamilyHouses.Baratheon)).Match;
            // Owning IDs are collected once per seat; three distinct ones show that the two AI
            // seats do not share an account.
            AccountID[] seats = engine.TurnOrderedPlayers.Select(p => p.OwningPlayerID).Distinct().ToArray();
            Assert.Equal(3, seats.Length);

            IAttribute footman = IronAttributes.IronType.Factory((IronTypes?)IronTypes.Footman), strength = IronAttributes.Strength.Factory((int?)1);
            // Entity 101 is a region named Winterfell placed on the playmat; the footmen below are
            // put inside it.
            EntityID zone = MatchAnimationTests.add(engine, 101, engine.Playmat.EntityID, "Winterfell");
            // One strength-1 footman is placed for each AI seat, giving each side of the combat a
            // unit.
            MatchAnimationTests.add(engine, 102, zone, seats[1], "Footman", footman, strength);
            MatchAnimationTests.add(engine, 103, zone, seats[2], "Footman", footman, strength);
            MatchAnimationTests.cameraRig();
            CombatPresentation panel = MatchAnimationTests.combatPanel();
            // The combat info names AI seat 1 as attacker and AI seat 2 as defender, in the same
            // zone.
            void combat() => engine.Send(new AttributeModified { EntityID = engine.Playmat.EntityID, Attribute = IronAttributes.CombatInfo.Factory(
                new CombatInfo { Attacker = seats[1], Defender = seats[2], combatZone = zone, AttackingFromLocation = zone }) });
            // The combat info is set before the start effect, then sent again once the panel is
            // active, and the check follows a few more steps.
            combat();
            engine.Send(new EffectPlayed { EffectMessage = new CombatStartedEffect() });
            Assert.True(Engine.RunUntil(() => panel.combatActive, 30));
            combat();
            Engine.RunUntil(() => false, 4);

            // Each breakdown side's provider must have at least one row, showing both AI sides
            // were filled.
            Assert.All(new[] { "breakdownAttacker", "breakdownDefender" }, side => Assert.NotEqual(0, MatchAnimationTests.field<SubscriptionProvider>(panel, side).transform.childCount));
        }

        // A campaign played on, quit and resumed comes back at the saved turn, with its regions and the
        // actions written.
        [Fact]
        public void CampaignResumedAfterMovesHasTheSavedTurnRegionsAndActions()
        {
            Boot();
            var campaign = template("Campaign01", FamilyHouses.Lannister);
            IronBaseMatch match = prelude(campaign);
            // The turn is set to 3 so the resumed match can be checked against the saved turn.
            match.Match.Send(new AttributeModified { EntityID = match.Match.Playmat.EntityID, Attribute = TCAttributes.OnTurn.Factory((int?)3) });
            MatchAnimationTests.add(match.Match, 101, match.Match.Playmat.EntityID, "Winterfell");
            // One action, "move", is written before quitting so it can be found in the resumed
            // game state.
            match.Write("move");
            MatchTests.settingsMenu(out _).Event_QuitToMenu();
            // Quitting must return to the landing scene before the same campaign is started again.
            Assert.True(Engine.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == iron.scenes.SceneNames.Landing, 300));

            // Starting the same template again resumes from the saved campaign rather than
            // starting fresh.
            IronBaseMatch resumed = prelude(campaign);

            EntityComponent playmat = resumed.MatchData.AnimationEntities.Playmat;
            Assert.Equal(3, playmat.GetAttributeValue(TCAttributes.OnTurn, 0));
            Assert.Contains(playmat.Children, region => region.EntityName == "Winterfell");
            // The action comes back with quotes around it, as the saved game state stores it.
            Assert.Equal(new[] { "\"move\"" }, resumed.Match.AsmodeeMatch.CurrentGameState.GameActions);
        }

        [Fact]
        public void TooFewSeatsAreRefusedWithAPrompt()
        {
            lobby();
            createScreen();
            gameName.text = "Winter";
            // Removing slots 5 down to 2 leaves seats 0 and 1, which is two players and below the
            // minimum of three.
            list.RemoveSlot(5);
            list.RemoveSlot(4);
            list.RemoveSlot(3);
            list.RemoveSlot(2);

            controller.StartOnlineMatch();

            Assert.True(Engine.RunUntil(() => Shown<TMP_Text>(prompter)?.text == "A game needs at least three players.", 100));
            // The refusal happens on the client, so no game reaches the server.
            Assert.Empty(server.LobbyGames);
        }

        // A friend invites this player to a three-seat game with an AI; the invitation prompt is shown.
        private GameDetails invited(IronGameConfiguration.Types.Expansions expansion = IronGameConfiguration.Types.Expansions.Base)
        {
            Boot();
            prompter = Prompter();
            server = CoreApplication.Instance.ScalableServerManager.Server;
            // The product animator is where the expansion test reads the "On" and "AFFC" flags.
            Add<GameInvitationListener>("Invitations", null, l => Set(l, "productAnimator", l.gameObject.AddComponent<Animator>()));
            // Account 77, "Ann", hosts the game; the decline test expects this id in the ignore
            // list.
            Player friend = server.Connect(77, "Ann");
            // House selection on, as the create screen makes every game.
            var iron = new IronGameConfiguration { IsFriendGame = true, IsHouseSelectionEnabled = true, ExpansionFlags = expansion };
            iron.AiPlayers.Add(new IronAIPlayer { Difficulty = 2 });
            var configuration = new GameConfiguration { Name = "Friends", FirstPlayer = 1, MaxPlayers = 3, Data = iron.ToByteString() };
            // The seat list passes this player and a 0 entry, and the friend engages as host.
            GameDetails game = server.EngageGameWithFriends(friend, configuration, new List<int> { me.WWWId, 0 });
            // Invited() returns only once the invitation prompt is shown, so callers can resolve
            // it at once.
            Assert.True(Engine.RunUntil(() => Shown<FriendMatchInvitePromptBehaviour>(prompter) != null, 100));
            return game;
        }

        [Fact]
        public void AcceptedInvitationIsAnsweredWithTheHouseChosenAndTheGameIsPlayed()
        {
            GameDetails game = invited();

            // Resolving with 2 accepts the invitation.
            Shown<FriendMatchInvitePromptBehaviour>(prompter).Event_Resolve(2);

            Assert.True(Engine.RunUntil(() => server.Find(game.GameId).Status == GameStatus.StatusPlaying, 100));
            // Accepting also switches the connection to the accepted game.
            Assert.Equal(game.GameId, CoreApplication.Instance.ScalableServerManager.ServerConnection.SwitchedToGameId);
            // The house chosen in the prompt (none picked) goes with the answer.
            var choice = IronHumanPlayer.Parser.ParseFrom(Assert.Single(server.Find(game.GameId).Details.UserData).Data);
            Assert.Equal((me.WWWId, FamilyHouseUtil.GetProtobufHouseForFamilyHouse(FamilyHouses.None)), (choice.PlayerId, choice.House));
        }

        [Fact]
        public void InvitationToAFeastForCrowsGameNotOwnedShowsTheProductAndStaysUnanswered()
        {
            GameDetails game = invited(IronGameConfiguration.Types.Expansions.FeastForCrows);

            // Accepting a game whose expansion is not owned shows the product instead of
            // answering.
            Shown<FriendMatchInvitePromptBehaviour>(prompter).Event_Resolve(2);
            Engine.RunUntil(() => false, 10);

            var product = Finder.FindOrThrow<GameInvitationListener>().GetComponent<Animator>();
            Assert.True(product.GetBool("On") && product.GetBool("AFFC"));
            // The invitation is still pending on the server.
            Assert.NotNull(server.Find(game.GameId).Invitation);
        }

        [Fact]
        public void DeclineAndBlockCallsTheGameOffAndIgnoresTheHost()
        {
            GameDetails game = invited();

            // Resolving with 1 declines and blocks the host.
            Shown<FriendMatchInvitePromptBehaviour>(prompter).Event_Resolve(1);

            Assert.True(Engine.RunUntil(() => server.Ignored.TryGetValue(me.WWWId, out var ignored) && ignored.Contains(77), 100));
            // The game no longer exists on the server once it is called off.
            Assert.Null(server.Find(game.GameId));
        }

        [Fact]
        public void SecondInvitationCanBeAcceptedAfterTheFirstIsDeclined()
        {
            GameDetails first = invited();
            // A second host, 78 "Bob", sends the same configuration, so two invitations are
            // queued.
            GameDetails second = server.EngageGameWithFriends(server.Connect(78, "Bob"), first.Configuration, new List<int> { me.WWWId, 0 });
            Engine.RunUntil(() => false, 5);

            // Resolving with 0 declines the first invitation, and then Bob's prompt must follow.
            Shown<FriendMatchInvitePromptBehaviour>(prompter).Event_Resolve(0);
            Assert.True(Engine.RunUntil(() => Shown<FriendMatchInvitePromptBehaviour>(prompter)?.GetComponentInChildren<TMP_Text>().text.StartsWith("Bob") == true, 100));
            // Bob's invitation is accepted with 2, and his game moves to playing.
            Shown<FriendMatchInvitePromptBehaviour>(prompter).Event_Resolve(2);

            Assert.True(Engine.RunUntil(() => server.Find(second.GameId).Status == GameStatus.StatusPlaying, 100));
        }

        [Fact]
        public void FriendsGameInvitesTheFriendsWithAnAISeat()
        {
            lobby();
            createScreen(friendGame: true);
            gameName.text = "Friends";
            // The cell carries the friend, and the invite listener placed under it reads the
            // player from it when clicked.
            var cell = new GameObject("Ann").AddComponent<AsmodeeNet.UserInterface.PlayerListModuleCell>();
            cell.Player = server.Connect(77, "Ann");
            var invite = Add<AddFriendToMatchListener>("Invite", cell.transform);
            // Slot 1 receives the friend and slot 2 an AI at difficulty 1, while seat 0 stays the
            // creator's.
            list.SetActiveSlot(1);
            invite.Event_OnFriendClicked();
            list.SetActiveSlot(2);
            list.AddAI(1);
            Engine.RunUntil(() => false, 2);

            controller.StartOnlineMatch();

            // A friend game waits for answers instead of appearing in the lobby games list.
            GameServer.Game game = Assert.Single(server.Games);
            // The server seats this player, then the friend 77, then a 0 entry for the AI seat.
            Assert.Equal(new[] { me.WWWId, 77, 0 }, game.Details.Players.Select(p => p.WWWId));
            Assert.Equal(GameConfiguration.Types.GameMode.Asynchronous, game.Details.Configuration.GameMode);
            Assert.NotNull(game.Invitation);
            var iron = IronGameConfiguration.Parser.ParseFrom(game.Details.Configuration.Data);
            Assert.True(iron.IsFriendGame);
            Assert.Equal(1, Assert.Single(iron.AiPlayers).Difficulty);
            // The two human seats are the creator and the friend; the AI is kept separately.
            Assert.Equal(2, iron.HumanPlayers.Count);

            // The list holds the game as pending, so once the friend accepts the match starts.
            Finder.FindOrThrow<LobbyGameList>().Refresh();
            // The friend accepting on the server side is what moves the game to play.
            server.AnswerInvitation(cell.Player, game.Details.GameId, true, null);
            Assert.True(Engine.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == global::iron.scenes.SceneNames.Playmat, 300));
        }
    }
}
