/*
 * Builds chat and game-log UI by hand (feeds, chat menus, the playmat panel, log entries, alliance
 * buttons) and feeds it messages the way the server or the rules engine would. It then checks what
 * each feed shows, which game logs the match writes back, and the state of the static alliance
 * messenger. Lobby and online tests boot the app and post raw chat entries through the chat
 * workflow, using code 303 for game logs and 304 for playmat chat. Campaign tests send game log
 * effects into the match inside a sequence. Feeds draw on the next frame, so texts steps the
 * engine before reading. Pacts live in static state, so Dispose clears them after each test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AsmodeeNet.Foundation;
using AsmodeeNet.Network.ScalableServer.Chat;
using Canis.attributes;
using Canis.json;
using Canis.messages;
using Canis.messages.effect;
using Canis.messages.sequence;
using Canis.utils.ids;
using com.daysofwonder;
using com.daysofwonder.async;
using Google.Protobuf;
using iron.asmodee;
using iron.camera;
using iron.chat;
using iron.chat.buttons;
using iron.chat.renderers;
using iron.match;
using iron.match.commands;
using iron.match.entities;
using iron.match.input;
using iron.match.renderers.player;
using IronCanis.data;
using IronCanis.data.attributes;
using IronCanis.match;
using IronCanis.networking.messages;
using IronCanis.networking.messages.effect;
using IronCanis.networking.protobuf;
using solnerex.core;
using solnerex.core.commands;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Iron.Tests.PromptTests;

namespace Iron.Tests
{
    public class ChatTests : EngineTest
    {
        /// <summary>
        /// Accounts used as requester and receiver in campaign logs. me plays the local reader and
        /// ai the opponent, as the routing assertions treat them.
        /// </summary>
        private static readonly AccountID me = new AccountID(7);
        private static readonly AccountID ai = new AccountID(8);
        /// <summary>
        /// Filled in by chatPanel so a test can read each feed after building the panel.
        /// </summary>
        private MainChatFeed chatFeed;
        private HistoryLogFeed historyFeed;
        private AllianceLogFeed allianceFeed;

        public ChatTests()
        {
            // As the game's init does, so game logs read from JSON know their attributes.
            AttributeDefinitions.Initialize(IronAttributes.Definitions);
        }

        /// <summary>
        /// Base disposal runs first. The alliance messenger is then cleared so that pacts and
        /// pending requests do not leak into the next test.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            // As the end of a match does.
            AllianceMessenger.Cleanup();
        }

        /// <summary>
        /// Components added to an inactive object do not run Awake or OnEnable yet. Their
        /// serialized fields can therefore be set before the object is activated.
        /// </summary>
        private static GameObject inactive(string name)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            return go;
        }

        // The chat feed: each message a copy of an item showing name, time and text.
        private static MainChatFeed mainFeed(int limit)
        {
            // The template stays inactive and the feed copies it for each message. Its three texts
            // are, in order, name, time and message; the lobby test reads the third as the message
            // text.
            var item = inactive("Item").AddComponent<AsmodeeChatItem>();
            Texts(item, item.transform, "usernameText", "timestampText", "messageText");
            var feed = new GameObject("ChatFeed").AddComponent<MainChatFeed>();
            Set(feed, "chatTemplate", item);
            Set(feed, "contentRoot", feed.transform);
            // The limit caps how many message items exist. With a limit of 1, the lobby test sees
            // one message besides the pinned welcome.
            Set(feed, "chatLimit", limit);
            return feed;
        }

        // The shared parts of a chat menu, set before it is enabled.
        private static T menu<T>(MainChatFeed feed) where T : ChatMenu
        {
            // The menu stays inactive while its fields are set, so it starts with them in place.
            var go = inactive("Chat");
            var menu = go.AddComponent<T>();
            Set(menu, "mainChatFeed", feed);
            Set(menu, "chatInput", go.AddComponent<TMP_InputField>());
            Set(menu, "sendMessageButton", go.AddComponent<Button>());
            // The interpreters are whatever Interpreter components the object holds at this point.
            Set(menu, "chatInterpreters", go.GetComponents<Interpreter>());
            return menu;
        }

        // A log entry: a provider whose GameLogRenderer shows the entry's text.
        private static SubscriptionProvider logEntry()
        {
            var go = inactive("Entry");
            // The renderer writes into a text on the entry itself, so a drawn entry shows its log
            // text.
            Set(go.AddComponent<GameLogRenderer>(), "logText", go.AddComponent<TextMeshProUGUI>());
            return go.AddComponent<SubscriptionProvider>();
        }

        // The playmat's chat panel as the scene holds it.
        private PlaymatChatMenu chatPanel()
        {
            // Assigns the chatFeed field within the call, with room for 50 messages.
            var panel = menu<PlaymatChatMenu>(chatFeed = mainFeed(50));
            Set(panel, "animator", panel.gameObject.AddComponent<Animator>());
            Set(panel, "allianceToggle", panel.gameObject.AddComponent<Toggle>());
            historyFeed = new GameObject("History").AddComponent<HistoryLogFeed>();
            Set(historyFeed, "contentRoot", historyFeed.transform);
            Set(historyFeed, "logPrefab", logEntry());
            allianceFeed = new GameObject("Alliance").AddComponent<AllianceLogFeed>();
            Set(allianceFeed, "contentRoot", allianceFeed.transform);
            var entry = logEntry();
            // Every kind of alliance log shares one entry template, so any arrival shows as its
            // log text in the alliance feed.
            foreach (var field in new[] { "localNotificationPrefab", "warnOfThreatHousePrefab", "warnOfThreatRegionPrefab", "pactFormedPrefab", "pactBrokenPrefab", "allianceRequestPrefab", "supportRequestPrefab", "allianceResponsePrefab" })
            {
                Set(allianceFeed, field, entry);
            }
            Set(panel, "historyLogFeed", historyFeed);
            Set(panel, "allianceLogFeed", allianceFeed);
            Set(panel, "allianceActionHandlers", new List<AllianceActionHandler>());
            // Activated last, once every field is set.
            panel.gameObject.SetActive(true);
            return panel;
        }

        // What a feed shows once its entries have drawn (on the next frame).
        private static string[] texts(Component feed)
        {
            // texts steps the engine itself. Inside a RunUntil condition, each check therefore
            // also advances a frame.
            Engine.Step();
            return ShownTexts(feed);
        }

        /// <summary>
        /// Every log gets id 5 unless a test changes it with WithID. Version defaults to 0.
        /// </summary>
        private static GameLogMessage log(string text, LogTypes type, AccountID requester, AccountID receiver, string flavor = null, int version = 0) =>
            new GameLogMessage().WithLogText(text).WithLogType(type).WithRequester(requester).WithReceiver(receiver).WithFlavor(flavor).WithVersion(version).WithID(5);

        // The rules engine sends game log effects in a sequence, as the server would.
        private static void serverLogs(IronBaseMatch match, params GameLogMessage[] logs)
        {
            // Start and end share sequence id 9, and each log is played as an effect inside that
            // sequence.
            match.Match.Send(new SequenceStarted { SequenceID = new SequenceID(9), Name = "GameLog", Attributes = new MutableAttributes() });
            foreach (var message in logs)
            {
                match.Match.Send(new EffectPlayed { EffectMessage = new GameLogEffectMessage { message = message } });
            }
            match.Match.Send(new SequenceEnded { SequenceID = new SequenceID(9) });
        }

        // Game 77 of the host (seat 1, account 41) and me (seat 2, account 40), signed in as the community hub signs
        // in, started as the lobby starts it.
        private static IronBaseMatch startOnline()
        {
            // Account 40 is signed in both at the OAuth gate and at the server authentication.
            // Because 40 is the second player's WWW id, the local player is seat 2.
            var user = new AsmodeeNet.Network.User { UserId = 40, LoginName = "Me" };
            CoreApplication.Instance.OAuthGate.SignIn(user);
            CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.SignIn(user);
            var players = new List<Player> { new Player { Id = 1, WWWId = 41, Name = "Host" }, new Player { Id = 2, WWWId = 40, Name = "Me" } };
            // Game 77 starts with seat 1 going first and a default game configuration serialised
            // to bytes.
            CommandUtil.Execute(new StartOnlineMatch(77, players, false, new GameConfiguration { FirstPlayer = 1, Data = new IronGameConfiguration().ToByteString() }));
            return MatchTests.playmat();
        }

        /// <summary>
        /// Lists the game logs written back to the match. Each is named by its flavor where one is
        /// set and by its text otherwise.
        /// </summary>
        private static string[] written(IronBaseMatch match) =>
            match.Match.Written.OfType<IronGameLogMessage>().Select(w => w.message.GetFlavor() ?? w.message.GetText()).ToArray();

        // The lobby chat shows what arrives (name cut, time, text), pins the welcome message,
        // drops game logs and playmat chat, reuses its oldest item past the limit.
        [Fact]
        public void LobbyChatShowsArrivingMessagesPinsTheWelcomeAndReusesItemsPastTheLimit()
        {
            LandingTests.Boot();
            new GameObject("Lobby").AddComponent<LobbyManager>();
            var feed = mainFeed(1);
            menu<LobbyChatMenu>(feed).gameObject.SetActive(true);
            var chat = CoreApplication.Instance.ScalableServerManager.ChatWorkflow;

            // A name longer than 17 characters is cut to its first 17 and followed by an ellipsis.
            chat.Post(new ChatEntryRaw { Text = "hi", PlayerName = "AVeryLongPlayerNameIndeed", GlobalPlayerID = 41 });
            // Code 1 is the welcome, which is pinned first regardless of arrival order.
            chat.Post(new ChatEntryRaw { Text = "Welcome", PlayerName = "Server", CodeSystem = 1 });
            // Codes 303 and 304 are game logs and playmat chat, and the lobby feed shows neither.
            // The code 9 entry after them does not appear either.
            chat.Post(new ChatEntryRaw { Text = "log", PlayerName = "Bo", CodeSystem = 303 });
            chat.Post(new ChatEntryRaw { Text = "playmat", PlayerName = "Bo", CodeSystem = 304 });
            chat.Post(new ChatEntryRaw { Text = "Welcome again", PlayerName = "Server", CodeSystem = 9 });
            Assert.Equal(new[] { "Server", DateTime.Now.ToString("HH:mm"), "Welcome", "AVeryLongPlayerNa...", DateTime.Now.ToString("HH:mm"), "hi" }, texts(feed));

            // Past the limit of one, the item that showed hi is reused for again, while the pinned
            // welcome stays.
            chat.Post(new ChatEntryRaw { Text = "again", PlayerName = "Bo", GlobalPlayerID = 42 });
            Assert.Equal(new[] { "Welcome", "again" }, feed.GetComponentsInChildren<AsmodeeChatItem>().Select(i => i.GetComponentsInChildren<TMP_Text>()[2].text));
        }

        // Opening the panel plays its animation and takes the camera keys; feeds switch;
        // players' chat reaches the chat feed and raises a new message, game logs (303) are routed.
        [Fact]
        public void PlaymatChatPanelOpensOverTheCameraAndTakesPlayerChatAndGameLogs()
        {
            LandingTests.Boot();
            var match = startOnline();
            new GameObject("CutScenes").AddComponent<cutscenes.CutSceneManager>();
            // The rig is built inactive and gets its camera and a single zoom level before
            // activation.
            new GameObject("Camera").AddComponent<Camera>();
            var rig = inactive("Rig");
            var camera = rig.AddComponent<CameraControlProvider>();
            Set(camera, "targetCamera", Finder.FindOrThrow<Camera>());
            Set(camera, "zoomLevels", new[] { 0.5f });
            Set(camera, "startingZoomLevel", 0);
            new GameObject("Playmat").AddComponent<PlaymatPhysicsInput>();
            rig.SetActive(true);
            var panel = chatPanel();
            var raised = new List<PlaymatChatMenu.MessageType>();
            // Records the type of each new message the panel raises, in order.
            panel.OnNewMessageReceived += (type, message) => raised.Add(type);

            // Opening the panel blocks camera keys and zoom. Closing it at the end frees them.
            panel.ToggleVisibility();
            Assert.True(panel.IsVisible);
            Assert.True(camera.BlockKeyAndZoom);
            panel.Event_SetActiveFeedHistory(true);
            Assert.Equal(PlaymatChatMenu.Feed.History, panel.ActiveFeed);

            var chat = CoreApplication.Instance.ScalableServerManager.ChatWorkflow;
            // A 304 entry for game 77 is chat for this match. The 303 entry carries a private JSON
            // game log from seat 1 to the local player, so it goes to the alliance feed.
            chat.Post(new ChatEntryRaw { Text = "hello", PlayerName = "Bo", GlobalPlayerID = 41, CodeSystem = 304, GameID = 77 });
            chat.Post(new ChatEntryRaw { Text = JSON.ToJSON(log("Bo warns you", LogTypes.Private, new AccountID(1), match.GetLocalPlayerEntity().OwningPlayerID)), GlobalPlayerID = 41, CodeSystem = 303, GameID = 77 });
            // Index 2 is the message text, after the name and the time.
            Assert.Equal("hello", texts(chatFeed)[2]);
            Assert.Equal(new[] { "Bo warns you" }, texts(allianceFeed));
            // One event per message, in arrival order: chat, then alliance.
            Assert.Equal(new[] { PlaymatChatMenu.MessageType.Chat, PlaymatChatMenu.MessageType.Alliance }, raised);

            panel.ToggleVisibility();
            Assert.False(panel.IsVisible);
            Assert.False(camera.BlockKeyAndZoom);
        }

        // A line reaches only the chat of its game: the lobby's hears none of a match's, and a match's
        // chat panel none of the lobby's. The lobby's lines reach only a client in the lobby, so an offline
        // match started from the landing hears none of them.
        [Fact]
        public void LobbyAndMatchChatsStayApart()
        {
            // An offline campaign without a lobby: a line posted with no game id never reaches its
            // chat panel.
            MatchTests.startCampaign();
            chatPanel();
            var server = CoreApplication.Instance.ScalableServerManager;
            server.ChatWorkflow.Post(new ChatEntryRaw { Text = "to the lobby", PlayerName = "Host", GlobalPlayerID = 41 });
            Assert.Empty(texts(chatFeed));
            // Clears the scene and the static state before the online half.
            Engine.Reset();

            LandingTests.Boot();
            server = CoreApplication.Instance.ScalableServerManager;
            new GameObject("Lobby").AddComponent<LobbyManager>();
            var lobbyFeed = mainFeed(5);
            menu<LobbyChatMenu>(lobbyFeed).gameObject.SetActive(true);
            // Game 77's line arrives before the match exists. The lobby feed shows only the line
            // that has no game id.
            server.ChatWorkflow.Post(new ChatEntryRaw { Text = "to the match", PlayerName = "Host", GlobalPlayerID = 41, GameID = 77 });
            server.ChatWorkflow.Post(new ChatEntryRaw { Text = "to the lobby", PlayerName = "Host", GlobalPlayerID = 41 });
            Assert.Equal("to the lobby", texts(lobbyFeed).Single(t => t.StartsWith("to the")));

            // Starting game 77 afterwards brings its earlier line into the new panel, while a
            // later lobby line stays out of it.
            startOnline();
            chatPanel();
            // Gives the panel up to 30 frames to show the game's earlier line.
            Engine.RunUntil(() => texts(chatFeed).Contains("to the match"), 30);
            server.ChatWorkflow.Post(new ChatEntryRaw { Text = "to the lobby again", PlayerName = "Host", GlobalPlayerID = 41 });
            Assert.Equal("to the match", texts(chatFeed).Single(t => t.StartsWith("to the")));
        }

        // Joining an online game restores its chat and replays its game logs in version order.
        // The logs are typed as another client's alliance messenger types them; a request arriving
        // later shows, and a log delivered again is listed once.
        [Fact]
        public void JoiningAnOnlineGameRestoresItsChatAndReplaysItsGameLogsInVersionOrder()
        {
            LandingTests.Boot();
            var server = CoreApplication.Instance.ScalableServerManager;
            var match = startOnline();
            var local = match.GetLocalPlayerEntity().OwningPlayerID;
            var host = new AccountID(1);
            // All three entries arrive before the panel exists. The pact log (version 3) precedes
            // the alliance request (version 2), so the replay must reorder them.
            var allied = JSON.ToJSON(log("Host and Me are allied", LogTypes.PublicType, host, local, "AlliancePactFormed", 3));
            server.ChatWorkflow.Post(new ChatEntryRaw { Text = allied, CodeSystem = 303, GameID = 77 });
            server.ChatWorkflow.Post(new ChatEntryRaw { Text = "hello", PlayerName = "Host", GlobalPlayerID = 41, CodeSystem = 304, GameID = 77 });
            server.ChatWorkflow.Post(new ChatEntryRaw { Text = JSON.ToJSON(log("Host asks for an alliance", LogTypes.ActionType, host, local, "RequestAlliance", 2)), CodeSystem = 303, GameID = 77 });

            chatPanel();
            // Waits until the panel has replayed both game logs into the alliance feed.
            Engine.RunUntil(() => texts(allianceFeed).Length == 2, 30);

            Assert.Equal("hello", texts(chatFeed)[2]);
            Assert.Equal(new[] { "Host asks for an alliance", "Host and Me are allied" }, texts(allianceFeed));
            // The logs written back follow the same version order: request first, then pact.
            Assert.Equal(new[] { "RequestAlliance", "AlliancePactFormed" }, written(match));
            // The replay also updates the messenger, so the local player and the host are allied.
            Assert.True(AllianceMessenger.IsInPact(local, host, AllianceMessenger.PactType.Alliance));

            // Delivering the version 3 pact log again adds no entry. Only the new version 4
            // support request is appended.
            server.ChatWorkflow.Post(new ChatEntryRaw { Text = allied, CodeSystem = 303, GameID = 77 });
            server.ChatWorkflow.Post(new ChatEntryRaw { Text = JSON.ToJSON(log("Host asks for support", LogTypes.ActionType, host, local, "RequestSupport", 4)), CodeSystem = 303, GameID = 77 });
            Engine.Step();
            Assert.Equal(new[] { "Host asks for an alliance", "Host and Me are allied", "Host asks for support" }, texts(allianceFeed));
        }

        // Game log effects from the rules engine are routed by the chat menu:
        // announcements to the history feed with house icons, public logs and one's own private ones to the
        // alliance feed; an AI accepting an alliance forms the pact through the rules engine.
        [Fact]
        public void GameLogEffectsReachTheFeedsOfTheirReadersAndAnAIAcceptanceFormsThePact()
        {
            var match = MatchTests.startCampaign();
            chatPanel();
            // The announcement lists Stark among its players, which makes the history feed prefix
            // a house sprite tag.
            var announcement = log($"{FamilyHouses.Stark} takes Winterfell", LogTypes.PublicAnnouncement, null, null);
            announcement.Has(IronAttributes.GameLogPlayers, new List<FamilyHouses> { FamilyHouses.Stark });

            // Three logs: the announcement goes to history; the AI's private acceptance to me goes
            // to the alliance feed; my private log to the AI shows in neither.
            serverLogs(match, announcement, log("Lannister accepts", LogTypes.Private, ai, me, "AcceptAlliance"), log("to the AI", LogTypes.Private, me, ai));
            // The AI's acceptance makes the game write one log back, the pact formation.
            Engine.RunUntil(() => written(match).Length == 1, 30);

            Assert.Equal(new[] { $"<sprite=9>{FamilyHouses.Stark} takes Winterfell" }, texts(historyFeed));
            Assert.Equal(new[] { "Lannister accepts" }, texts(allianceFeed));
            Assert.Equal(new[] { "AlliancePactFormed" }, written(match));
        }

        // The player HUD: the local player's row and the opponent's, whose button an alliance action intercepts.
        private static ButtonClickInterceptor opponentRow(IronBaseMatch match)
        {
            // Built inactive so its fields are set first. The local row holds the local player
            // entity, and the single renderer row stands for the opponent.
            var list = inactive("Players").AddComponent<PlayerList>();
            var localRow = new GameObject("Me").AddComponent<SubscriptionProvider>();
            localRow.Data = match.GetLocalPlayerEntity();
            // The opponent row is a click interceptor, which an alliance action takes over while
            // waiting for a pick.
            var row = new GameObject("Opponent").AddComponent<ButtonClickInterceptor>();
            Set(list, "localPlayerProvider", localRow);
            Set(list, "playerRenderers", new[] { row.gameObject.AddComponent<SubscriptionProvider>() });
            list.gameObject.SetActive(true);
            return row;
        }

        // An alliance button of the chat panel with its toggle and prompt.
        private static T allianceAction<T>(AllianceMessenger.PactType pactType) where T : AllianceActionHandler
        {
            // Activated and then stepped one frame, so the action has set itself up before the
            // test uses it.
            var go = inactive(typeof(T).Name);
            var action = go.AddComponent<T>();
            Set(action, "toggle", go.AddComponent<Toggle>());
            Set(action, "pactType", pactType);
            Set(action, "prompt", go.AddComponent<TextMeshProUGUI>());
            Set(action, "promptAnimator", go.AddComponent<Animator>());
            go.SetActive(true);
            Engine.Step();
            return action;
        }

        // Proposing an alliance picks an opponent on the player HUD and sends the request; a
        // request that arrives is pending until answered from its context menu, whose answer forms the pact.
        [Fact]
        public void AllianceIsProposedToAPickedOpponentAndAnArrivingRequestIsAnsweredFromItsContextMenu()
        {
            var match = MatchTests.startCampaign();
            new GameObject("Playmat").AddComponent<PlaymatPhysicsInput>();
            new GameObject("Areas").AddComponent<AreaEntities>();
            var panel = chatPanel();
            var row = opponentRow(match);
            var propose = allianceAction<RequestAllianceAction>(AllianceMessenger.PactType.Alliance);

            // Waiting for a pick makes the opponent row intercept clicks and switches the panel to
            // the alliance feed.
            propose.Event_WaitForSelection(true);
            Engine.RunUntil(() => row.Intercepted != null, 10);
            Assert.Equal(PlaymatChatMenu.Feed.Alliance, panel.ActiveFeed);
            // Clicking the row picks that opponent. Two logs are written: the sent notice and the
            // request itself.
            row.Event_OnClick();
            Engine.RunUntil(() => written(match).Length == 2, 10);
            Assert.Equal(new[] { "AllianceRequestSent", "RequestAlliance" }, written(match));

            // An arriving request from the AI adds one entry and leaves the request pending in the
            // messenger.
            serverLogs(match, log("Lannister asks", LogTypes.Private, ai, me, "RequestAlliance"));
            Engine.RunUntil(() => texts(allianceFeed).Length == 1, 30);
            Assert.True(AllianceMessenger.HasPendingPactRequest(me, ai, AllianceMessenger.PactType.Alliance));
            var context = new GameObject("Context");
            context.transform.SetParent(new GameObject("Canvas").AddComponent<CanvasScaler>().transform);
            var contextMenu = context.AddComponent<AllianceContextMenu>();
            // The context menu is bound to the one entry in the alliance feed.
            contextMenu.Event_SetContextData(allianceFeed.GetComponentsInChildren<SubscriptionProvider>().Single());
            // Choice 0 accepts. Three more logs follow the two already written, the last forming
            // the pact.
            contextMenu.Event_SetChoice(0);
            Assert.Equal(new[] { "AcceptAlliance", "AllianceRequestAccepted", "AlliancePactFormed" }, written(match).Skip(2));
        }

        // Warning of a threat (an opponent picked) and asking support (an opponent, then a
        // port) send the picks to the rules engine; a region warning that arrives names its region and its
        // entry pans the camera there.
        [Fact]
        public void ThreatWarningAndSupportRequestSendThePicksAndAnArrivingRegionWarningPansToItsRegion()
        {
            var match = MatchTests.startCampaign();
            var rig = MatchAnimationTests.cameraRig();
            var input = Finder.FindOrThrow<PlaymatPhysicsInput>();
            new GameObject("Filter").AddComponent<solnerex.core.match.selection.filtering.IronSelectionFilter>();
            var areas = new GameObject("Areas");
            // The areas object is placed at (-6, 0, 4). The pan to Winterfell is later expected to
            // bring the camera centre to x below -5.8.
            areas.transform.position = new Vector3(-6f, 0f, 4f);
            areas.AddComponent<AreaEntities>();
            chatPanel();
            var row = opponentRow(match);
            var tree = match.MatchData.AnimationEntities;
            // Adds the control area Winterfell, with index 5, under the playmat, then a port under
            // it. The test waits until the animation tree holds the port.
            var land = MatchAnimationTests.add(match.Match, 100, tree.Playmat.EntityID, "Winterfell", IronAttributes.IronType.Factory((IronTypes?)IronTypes.ControlArea),
                IronAttributes.Index.Factory((IronNodeIndex?)(IronNodeIndex)5), TCAttributes.Name.Factory(new Canis.utils.localization.LocalizableText("Winterfell")));
            var port = MatchAnimationTests.add(match.Match, 101, land, "Port", IronAttributes.IronType.Factory((IronTypes?)IronTypes.Port), TCAttributes.Name.Factory(new Canis.utils.localization.LocalizableText("Port")));
            Engine.RunUntil(() => tree.All.ContainsKey(port), 20);

            // A threat warning needs one opponent pick. A support request needs an opponent, then
            // a port.
            foreach (var action in new AllianceActionHandler[] { allianceAction<WarnOfThreatAction>(AllianceMessenger.PactType.None), allianceAction<RequestSupportAction>(AllianceMessenger.PactType.Support) })
            {
                action.Event_WaitForSelection(true);
                Engine.RunUntil(() => row.Intercepted != null, 10);
                row.Event_OnClick();
            }
            // After its opponent pick, the support action sets an input interceptor on the playmat
            // to await the port.
            Engine.RunUntil(() => input.InputInterceptor != null, 10);
            var shownPort = new GameObject("Port");
            shownPort.AddComponent<SubscriptionProvider>().Data = tree[port];
            // A click on an object whose provider holds the port entity counts as picking that
            // port.
            input.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null) { rawPointerPress = shownPort });
            Engine.RunUntil(() => written(match).Length == 3, 10);
            Assert.Equal(new[] { "WarnOfThreatHouse", "SupportRequestSent", "RequestSupport" }, written(match));
            var sent = match.Match.Written.OfType<IronGameLogMessage>().Select(w => w.message).ToArray();
            // The warning and the support request both go to the AI, and the request names the
            // port as its region.
            Assert.Equal((ai, ai, port), (sent[0].GetReceiver(), sent[2].GetReceiver(), sent[2].GetRegion()));

            var entry = logEntry();
            var regionText = new GameObject("Region").AddComponent<TextMeshProUGUI>();
            regionText.transform.SetParent(entry.transform);
            Set(entry.gameObject.AddComponent<RegionWarningRenderer>(), "regionText", regionText);
            entry.gameObject.AddComponent<PanToRegionLocation>();
            // Region warnings use an entry that writes the region name into a second text and can
            // pan the camera.
            Set(allianceFeed, "warnOfThreatRegionPrefab", entry);
            serverLogs(match, log("Lannister warns you", LogTypes.Public, ai, me, "WarnOfThreatRegion").WithRegion(land));
            Engine.RunUntil(() => texts(allianceFeed).Length == 2, 30);
            // The new entry shows the log text, then the region name.
            Assert.Equal(new[] { "Lannister warns you", "Winterfell" }, texts(allianceFeed));
            allianceFeed.GetComponentInChildren<PanToRegionLocation>().Event_DoPan();
            Assert.True(Engine.RunUntil(() => rig.GetCameraCenterOnPlaymat().x < -5.8f, 200));

            // An entry without a region leaves the camera where it is.
            var plain = logEntry();
            plain.gameObject.AddComponent<PanToRegionLocation>();
            Set(allianceFeed, "warnOfThreatHousePrefab", plain);
            serverLogs(match, log("Lannister warns of Greyjoy", LogTypes.Public, ai, me, "WarnOfThreatHouse"));
            Engine.RunUntil(() => texts(allianceFeed).Length == 3, 30);
            allianceFeed.GetComponentsInChildren<PanToRegionLocation>().Last().Event_DoPan();
            // Runs 20 frames with a condition that never holds, long enough for any pan, then
            // checks that the camera is still near the region.
            Engine.RunUntil(() => false, 20);
            Assert.True(rig.GetCameraCenterOnPlaymat().x < -5.8f);
        }

        // A pact formed and then broken each play their effect, in turn.
        [Fact]
        public void PactFormedThenBrokenPlayTheirEffectsInTurn()
        {
            var match = MatchTests.startCampaign();
            chatPanel();
            // Animators for the two effects. Each must end with its Play flag set.
            Animator[] anchors = MatchAnimationTests.effects("pactFormedFX", "pactBrokenFX");

            // The second log gets id 6. The pact is formed, then broken.
            serverLogs(match, log("allied", LogTypes.Public, ai, me, "AlliancePactFormed"), log("broken", LogTypes.Public, me, ai, "AlliancePactBroken").WithID(6));

            Assert.True(Engine.RunUntil(() => anchors.All(anchor => anchor.GetBool("Play")), 30));
        }

        // With the panel closed, an alliance message lights the chat button's alliance icon
        // (acknowledging it opens the alliance feed); with the panel open on another feed it lights the tab.
        [Fact]
        public void AllianceMessagesLightTheChatButtonWhenClosedAndTheAllianceTabWhenOpenElsewhere()
        {
            var match = MatchTests.startCampaign();
            var panel = chatPanel();
            var button = inactive("ChatButton").AddComponent<ChatButtonNotificationRenderer>();
            var buttonAnimator = button.gameObject.AddComponent<Animator>();
            Set(button, "animator", buttonAnimator);
            // The chat icon and the alliance icon both start inactive.
            Set(button, "chatNotification", inactive("ChatIcon"));
            var allianceIcon = new GameObject("AllianceIcon");
            allianceIcon.SetActive(false);
            Set(button, "allianceNotification", allianceIcon);
            button.gameObject.SetActive(true);
            var tab = inactive("Tab").AddComponent<AllianceTabNotificationRenderer>();
            var tabAnimator = tab.gameObject.AddComponent<Animator>();
            Set(tab, "animator", tabAnimator);
            tab.gameObject.SetActive(true);

            serverLogs(match, log("Lannister asks", LogTypes.Private, ai, me, "RequestAlliance"));
            // With the panel closed, the button's CTA flag and its alliance icon light up, but the
            // tab does not.
            Engine.RunUntil(() => buttonAnimator.GetBool("CTA"), 30);
            Assert.True(allianceIcon.activeSelf);
            Assert.False(tabAnimator.GetBool("CTA"));
            // Acknowledging turns off both the flag and the icon. Opening the panel afterwards
            // lands on the alliance feed.
            button.Event_NotificationAcknowledged();
            Assert.False(buttonAnimator.GetBool("CTA") || allianceIcon.activeSelf);
            panel.Event_PlaymatChatOpened();
            Assert.Equal(PlaymatChatMenu.Feed.Alliance, panel.ActiveFeed);

            // ChatOn marks the panel as open. With the chat feed active, the next alliance request
            // lights the tab instead.
            panel.GetComponent<Animator>().SetBool("ChatOn", true);
            panel.ChangeFeed(PlaymatChatMenu.Feed.Chat);
            serverLogs(match, log("Lannister asks again", LogTypes.Private, ai, me, "RequestAlliance").WithID(6));
            Engine.RunUntil(() => tabAnimator.GetBool("CTA"), 30);
            tab.Event_NotificationAcknowledged();
            Assert.False(tabAnimator.GetBool("CTA"));
        }

        // Offline, the chat is hidden and the history feed shown.
        [Fact]
        public void OfflineMatchHidesTheChatAndShowsTheHistoryFeed()
        {
            MatchTests.startCampaign();
            var go = inactive("ChatLayout");
            var init = go.AddComponent<MatchTypeChatInitializer>();
            var chatToggle = new GameObject("ChatToggle").AddComponent<Toggle>();
            var historyToggle = new GameObject("HistoryToggle").AddComponent<Toggle>();
            var chatScroll = new GameObject("ChatScroll");
            var historyScroll = inactive("HistoryScroll");
            var input = new GameObject("Input");
            Set(init, "chatButtonToggle", chatToggle);
            Set(init, "historyButtonToggle", historyToggle);
            Set(init, "chatScrollRect", chatScroll);
            Set(init, "historyScrollRect", historyScroll);
            Set(init, "chatInput", input);
            go.SetActive(true);
            // One frame after activation, the chat toggle, chat scroll and input are hidden, and
            // the history toggle and scroll are on.
            Engine.Step();

            Assert.False(chatToggle.gameObject.activeSelf || chatScroll.activeSelf || input.activeSelf);
            Assert.True(historyToggle.isOn && historyScroll.activeSelf);
        }

        // The rules engine restores a game's stored logs through the RestoreAIAlliances sequence.
        private void restoreLogs(IronBaseMatch match, params GameLogMessage[] logs)
        {
            // Stored logs travel in the sequence's attributes, not as effects. The method waits
            // until the alliance feed shows one entry per log.
            var attributes = new MutableAttributes();
            attributes.Has(IronAttributes.GameLogs, logs.ToList());
            match.Match.Send(new SequenceStarted { SequenceID = new SequenceID(4), Name = "RestoreAIAlliances", Attributes = attributes });
            match.Match.Send(new SequenceEnded { SequenceID = new SequenceID(4) });
            Engine.RunUntil(() => texts(allianceFeed).Length == logs.Length, 30);
        }

        // Restoring a game replays its AI pacts into the alliance messenger: formed, then broken.
        [Fact]
        public void RestoreAIAlliancesSequenceFormsAndBreaksTheStoredPacts()
        {
            var match = MatchTests.startCampaign();
            chatPanel();

            // An alliance is formed, a support pact is formed, then the alliance is broken.
            // Support remains; the alliance ends and lists the AI as broken.
            restoreLogs(match, log("allied", LogTypes.Public, ai, me, "AlliancePactFormed"),
                log("support", LogTypes.Public, ai, me, "SupportPactFormed").WithID(6),
                log("broken", LogTypes.Public, me, ai, "AlliancePactBroken").WithID(7));

            Assert.False(AllianceMessenger.IsInPact(me, ai, AllianceMessenger.PactType.Alliance));
            Assert.True(AllianceMessenger.IsInPact(ai, me, AllianceMessenger.PactType.Support));
            Assert.Contains(ai, AllianceMessenger.GetPlayerPactForType(me, AllianceMessenger.PactType.Alliance).Broken);
        }

        // A new round (the playmat's turn sent by the rules engine) ends support pacts;
        // alliances stay.
        [Fact]
        public void NewRoundEndsSupportPactsButAlliancesStay()
        {
            var match = MatchTests.startCampaign();
            chatPanel();
            var playmat = match.MatchData.AnimationEntities.Playmat;
            var board = new GameObject("Board").AddComponent<SubscriptionProvider>();
            board.Data = playmat;
            // The rebuilder sits on a provider holding the playmat, so it sees changes to the
            // playmat's attributes.
            board.gameObject.AddComponent<AllianceMessageRebuilder>();
            restoreLogs(match, log("allied", LogTypes.Public, ai, me, "AlliancePactFormed"),
                log("support", LogTypes.Public, ai, me, "SupportPactFormed").WithID(6));

            // Setting the playmat's turn attribute to 2 stands for a new round.
            match.Match.Send(new AttributeModified { EntityID = playmat.EntityID, Attribute = TCAttributes.OnTurn.Factory((int?)2) });
            Engine.RunUntil(() => !AllianceMessenger.IsInPact(me, ai, AllianceMessenger.PactType.Support), 30);

            // The support pact record is gone entirely, not merely emptied.
            Assert.Null(AllianceMessenger.GetPlayerPactForType(me, AllianceMessenger.PactType.Support));
            Assert.True(AllianceMessenger.IsInPact(me, ai, AllianceMessenger.PactType.Alliance));
        }

        // At game over, a player still allied to both opponents earns Group Therapy.
        [Fact]
        public void GameOverWithTwoAlliancesHeldAwardsGroupTherapy()
        {
            var other = new AccountID(9);
            // Adds a third player, account 9 playing Greyjoy, so that me can be allied to two
            // opponents.
            var match = MatchTests.startCampaign(data => data.AddIronPlayer(new IronPlayerMatchInitData(1, other) { StartingHouse = FamilyHouses.Greyjoy }));
            // Awards are keyed by the user id of this signed-in account.
            var user = CoreApplication.Instance.RestServer.Account("LocalPlayer");
            CoreApplication.Instance.OAuthGate.SignIn(user);
            chatPanel();
            var playmat = match.MatchData.AnimationEntities.Playmat;
            var board = new GameObject("Board").AddComponent<SubscriptionProvider>();
            board.Data = playmat;
            board.gameObject.AddComponent<AllianceAchievements>();
            // Two alliances with me, one from ai and one from the other account, each shown in the
            // alliance feed.
            serverLogs(match, log("allied", LogTypes.Public, ai, me, "AlliancePactFormed"), log("allied", LogTypes.Public, other, me, "AlliancePactFormed").WithID(6));
            Engine.RunUntil(() => texts(allianceFeed).Length == 2, 30);

            // Setting game over on the playmat triggers the alliance achievement check.
            match.Match.Send(new AttributeModified { EntityID = playmat.EntityID, Attribute = IronAttributes.GameOver.Factory((bool?)true) });
            var therapy = (int)IronCanis.achievements.IronAchievements.GroupTherapy;
            var awards = CoreApplication.Instance.RestServer.Awards;
            Assert.True(Engine.RunUntil(() => awards.ContainsKey(user.UserId), 100));
            // Exactly one award is expected, and it must be Group Therapy.
            Assert.Equal(new[] { therapy }, awards[user.UserId]);
        }

        // IronAttributeUtil: a game log's JSON comes back the same; a changed attribute loses its
        // original value and keeps its value.
        [Fact]
        public void StrippingOriginalValuesKeepsTheGameLog()
        {
            // A log with a version and a round comes through stripping with identical JSON.
            var json = JSON.ToJSON(log("Bo marches", LogTypes.Public, ai, me, "March", 2).WithRound(3));
            Assert.Equal(json, iron.util.IronAttributeUtil.StripAttributeOriginalValues(json));

            // After the round is set twice and stripped, the original value is null and the
            // current value is 4.
            var message = iron.util.IronAttributeUtil.StripAttributeOriginalValues(log("Bo marches", LogTypes.Public, ai, me).WithRound(3).WithRound(4));
            var round = (MutableAttribute<int?>)message.GetAttribute(IronAttributes.Round);
            Assert.Equal((null, (int?)4), (round.OriginalValue, round.Value));
        }
    }
}
