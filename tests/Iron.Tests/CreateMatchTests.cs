/*
 * Builds the create-match screen from plain GameObjects, assigning each component's fields by
 * name, then drives the seat list, house menu, host house dropdown and house preview through their
 * public and event methods and checks what the scene shows. createScreen must run first in any
 * test that uses the shared fields. It fills root, list, houseMenu, slots and houseButtons, and
 * for offline screens createHousePicker fills dropdown, houseDropdown and the preview objects. The
 * helpers pick, shownNames, houseShown and houseFree only read those fields. The last tests use
 * the same engine harness for the lobby game-info modal, the houses collected for the server, the
 * delayed summon-audio unmute and the helper tips.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AsmodeeNet.UserInterface;
using com.daysofwonder;
using com.daysofwonder.async;
using iron.client.prompt;
using iron.client.prompt.behaviours;
using iron.asmodee;
using iron.match.components;
using iron.match.create;
using gamelib.match.create;
using iron.match.create.components;
using iron.match.renderers.player;
using solnerex.core.data.composition;
using IronCanis.data;
using IronCanis.match;
using Canis.utils.ids;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using iron.util;
using static Iron.Tests.PromptTests;

namespace Iron.Tests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so the list and dictionary fields below start
    /// empty in every test and only ever hold that test's objects.
    /// </summary>
    public class CreateMatchTests : EngineTest
    {
        /// <summary>
        /// The seven houses the house menu gets a button for; Take(6) on this order gives Stark to
        /// Martell for the base and adwd preview tables.
        /// </summary>
        private static readonly FamilyHouses[] houses =
        {
            FamilyHouses.Stark, FamilyHouses.Lannister, FamilyHouses.Baratheon, FamilyHouses.Greyjoy,
            FamilyHouses.Tyrell, FamilyHouses.Martell, FamilyHouses.Arryn
        };

        private GameObject root;
        private CreateMatchController controller;
        private CreateGamePlayerList list;
        private MatchCreateHouseContextMenu houseMenu;
        /// <summary>
        /// Created outside root, so only the seat list changes its active state; the first test
        /// expects it shown while vassals are on and hidden after.
        /// </summary>
        private GameObject vassalDescription;
        private TMP_Dropdown dropdown;
        private PlayerHouseDropdown houseDropdown;
        private GameObject randomHouse;
        private GameObject houseInfo;
        private Image housePreview;
        /// <summary>
        /// Filled by pairs with the very sprites handed to the preview renderer, so tests can tell
        /// by reference whether the base or the affc art was shown.
        /// </summary>
        private readonly Dictionary<FamilyHouses, Sprite> baseArt = new Dictionary<FamilyHouses, Sprite>();
        private readonly Dictionary<FamilyHouses, Sprite> affcArt = new Dictionary<FamilyHouses, Sprite>();
        /// <summary>
        /// Slots in seat order, filled by createScreen; shownNames reads their active state and
        /// text.
        /// </summary>
        private readonly List<SubscriptionProvider> slots = new List<SubscriptionProvider>();
        /// <summary>
        /// One button per house; houseShown reads the active state of the button's Frame parent,
        /// houseFree the button's interactable flag.
        /// </summary>
        private readonly Dictionary<FamilyHouses, CreateGamePlayerHouseButton> houseButtons = new Dictionary<FamilyHouses, CreateGamePlayerHouseButton>();

        // The create-match screen as the scene holds it: the seat list with six slots drawn by name,
        // and the house menu with a button for each house.
        private void createScreen(bool online, bool friendGame = false, bool skirmish = false)
        {
            LandingTests.Boot();
            root = new GameObject("CreateMatch");
            // root stays inactive while every field is wired, so under Unity's rules no
            // component's Awake or OnEnable runs until SetActive(true) at the end, when all
            // references are set.
            root.SetActive(false);
            var matchProvider = root.AddComponent<SubscriptionProvider>();
            var matchData = new CreateMatchDataComponent();
            // The friendGame argument goes into the match data that the house menu, and on
            // skirmish screens the controller, receive through matchProvider.
            matchData.UpdateWith(friendGame);
            matchProvider.Data = new DataComposition(matchData);

            houseMenu = Child("HouseMenu", root.transform).AddComponent<MatchCreateHouseContextMenu>();
            Set(houseMenu, "createMatchProvider", matchProvider);
            Set(houseMenu, "contextMenuProvider", houseMenu.gameObject.AddComponent<SubscriptionProvider>());

            list = Child("Players", root.transform).AddComponent<CreateGamePlayerList>();
            // Six slots, the most seats the screen shows; seats beyond the current count are
            // inactive, and shownNames leaves them out.
            for (int i = 0; i < 6; i++)
            {
                var slot = Child("Slot" + i, list.transform).AddComponent<SubscriptionProvider>();
                slot.gameObject.AddComponent<TMP_Text>();
                slot.gameObject.AddComponent<PlayerSlotNameRenderer>();
                slots.Add(slot);
            }
            vassalDescription = new GameObject("VassalDescription");
            Set(list, "playerSlots", slots.ToArray());
            Set(list, "houseContextMenu", houseMenu);
            Set(list, "onlineGame", online);
            Set(list, "vassalDescription", vassalDescription);

            foreach (FamilyHouses house in houses)
            {
                // Each button sits in its own Frame parent, so the menu can hide a house by its
                // frame and lock it by its button, as the first test checks.
                var button = Child(house.ToString(), Child("Frame" + house, houseMenu.transform).transform).AddComponent<CreateGamePlayerHouseButton>();
                button.gameObject.AddComponent<Button>();
                Set(button, "house", house);
                Set(button, "createGamePlayerList", list);
                houseButtons[house] = button;
            }
            // Only offline screens get the host house dropdown; in online tests dropdown,
            // houseDropdown and the preview fields stay null.
            if (!online)
            {
                createHousePicker(matchProvider);
            }
            // Only skirmish screens get a controller, so only the skirmish test may use the
            // controller field.
            if (skirmish)
            {
                controller = root.AddComponent<CreateMatchController>();
                Set(controller, "startButton", Child("Start", root.transform).AddComponent<Button>());
                Set(controller, "createMatchProvider", matchProvider);
                Set(controller, "playerList", list);
                Set(controller, "houseSelectionToggle", Child("HouseSelection", root.transform).AddComponent<Toggle>());
            }
            root.SetActive(true);
            // The condition never holds, so RunUntil just runs the engine up to its limit of 5,
            // which lets start-up and subscription updates settle.
            Engine.RunUntil(() => false, 5);
        }

        // The host's house dropdown (one option list a game size, random first) and the house preview it feeds.
        private void createHousePicker(SubscriptionProvider matchProvider)
        {
            // The preview renderer sits on its own provider, and houseDropdown gets that provider
            // as houseInfoProvider, so a pick in the dropdown reaches the preview through it.
            var infoProvider = Child("HouseInfo", root.transform).AddComponent<SubscriptionProvider>();
            var renderer = infoProvider.gameObject.AddComponent<HouseInfoRenderer>();
            randomHouse = Child("Random", infoProvider.transform);
            houseInfo = Child("Info", infoProvider.transform);
            housePreview = Child("Preview", infoProvider.transform).AddComponent<Image>();
            // The base table keeps its sprites in baseArt for lookup; the adwd sprites go into a
            // throwaway dictionary because no test reads them.
            Set(renderer, "housePreviews", pairs(houses.Take(6), baseArt));
            Set(renderer, "adwdHousePreviews", pairs(houses.Take(6), new Dictionary<FamilyHouses, Sprite>()));
            // The affc table covers only Stark, Lannister, Baratheon and Arryn, which is why the
            // host-house test expects Arryn's preview from affcArt.
            Set(renderer, "affcHousePreviews", pairs(new[] { FamilyHouses.Stark, FamilyHouses.Lannister, FamilyHouses.Baratheon, FamilyHouses.Arryn }, affcArt));
            Set(renderer, "randomDefaultObject", randomHouse);
            Set(renderer, "houseInfoObject", houseInfo);
            Set(renderer, "housePreview", housePreview);
            Texts(renderer, infoProvider.transform, "StartingUnitsText", "ThronePosition", "SwordPosition", "RavenPosition", "Supply", "Castles");

            var picker = Child("HouseDropdown", root.transform);
            dropdown = picker.AddComponent<TMP_Dropdown>();
            houseDropdown = picker.AddComponent<PlayerHouseDropdown>();
            Set(houseDropdown, "houseDropdown", dropdown);
            Set(houseDropdown, "houseInfoProvider", infoProvider);
            Set(houseDropdown, "createGamePlayerList", list);
            // names[count - 3] maps player counts 3 to 6 onto the four fields; for example, count
            // 5 sets fivePlayerOptions.
            string[] names = { "threePlayerOptions", "fourPlayerOptions", "fivePlayerOptions", "sixPlayerOptions" };
            for (int count = 3; count <= 6; count++)
            {
                Set(houseDropdown, names[count - 3], options(MatchTypeHouseAvailability.GetAvailableHouses(count)));
            }
            // The affc list comes from four-player availability with affcEnabled; the host-house
            // test expects five entries once affc is on, the four affc houses plus Random.
            Set(houseDropdown, "affcPlayerOptions", options(MatchTypeHouseAvailability.GetAvailableHouses(4, affcEnabled: true)));
            // The dropdown starts on the six-player list, whose first entry the host-house test
            // expects to read Random.
            dropdown.options = options(MatchTypeHouseAvailability.GetAvailableHouses(6));
            dropdown.onValueChanged.AddListener(houseDropdown.Event_UpdatePreview);
        }

        /// <summary>
        /// FamilyHouses.None is labelled Random and every other house by its enum name, which is
        /// the text pick searches for.
        /// </summary>
        private static List<TMP_Dropdown.OptionData> options(IEnumerable<FamilyHouses> available) =>
            available.Select(house => new TMP_Dropdown.OptionData(house == FamilyHouses.None ? "Random" : house.ToString())).ToList();

        /// <summary>
        /// Each pair gets a new Sprite that is also stored in art under its house, so tests can
        /// compare the preview's sprite with the exact instance the renderer was given.
        /// </summary>
        private static HouseSpritePair[] pairs(IEnumerable<FamilyHouses> shown, Dictionary<FamilyHouses, Sprite> art) =>
            shown.Select(house => new HouseSpritePair { House = house, HouseSprite = art[house] = new Sprite() }).ToArray();

        private void pick(FamilyHouses house)
        {
            // Setting TMP_Dropdown.value raises onValueChanged, so Event_UpdatePreview runs; the
            // three engine runs then let the preview and the host's seat update.
            dropdown.value = dropdown.options.FindIndex(option => option.text == house.ToString());
            Engine.RunUntil(() => false, 3);
        }

        /// <summary>
        /// Reads the TMP_Text on each active slot, in seat order, so hidden seats never appear in
        /// the compared list.
        /// </summary>
        private List<string> shownNames() =>
            slots.Where(s => s.gameObject.activeSelf).Select(s => s.GetComponent<TMP_Text>().text).ToList();

        private bool houseShown(FamilyHouses house) => houseButtons[house].transform.parent.gameObject.activeSelf;

        private bool houseFree(FamilyHouses house) => houseButtons[house].GetComponent<Button>().interactable;

        [Fact]
        public void SeatsAreRemovedAddedHousedAndFilledWithVassals()
        {
            createScreen(online: false);
            // An offline screen starts full: the local player and five medium AIs.
            Assert.Equal(new[] { "LocalPlayer", "Medium AI", "Medium AI", "Medium AI", "Medium AI", "Medium AI" }, shownNames());

            // Removing seats 5 and 4 leaves four; AddAI(3) then sets level 3, shown as Hard AI, on
            // the active seat 2, and a fifth slot offers Add a player.
            list.RemoveSlot(5);
            list.RemoveSlot(4);
            list.SetActiveSlot(2);
            list.AddAI(3);
            Engine.RunUntil(() => false, 3);
            Assert.Equal(new[] { "LocalPlayer", "Medium AI", "Hard AI", "Medium AI", "Add a player" }, shownNames());

            // Seat 1 takes Greyjoy: the house menu of a four-player game shows no Tyrell and locks Greyjoy.
            list.SetActiveSlot(1);
            houseButtons[FamilyHouses.Greyjoy].Event_SetPlayerHouse();
            houseMenu.RefreshAvailableHouses();
            Assert.Equal(FamilyHouses.Greyjoy, list.GetAllPlayerDatas()[1].House);
            Assert.True(houseShown(FamilyHouses.Greyjoy));
            Assert.False(houseFree(FamilyHouses.Greyjoy));
            Assert.False(houseShown(FamilyHouses.Tyrell));
            Assert.True(houseFree(FamilyHouses.Stark));

            // Down to three seats: Greyjoy is no house of a three-player game, so the seat loses it.
            list.RemoveSlot(3);
            Assert.Equal(3, list.currentPlayerCount);
            Assert.Equal(FamilyHouses.Error, list.GetAllPlayerDatas()[1].House);

            // -1 leaves no seat active before vassals are switched on.
            list.SetActiveSlot(-1);
            list.SetVassalsEnabled(true);
            Engine.RunUntil(() => false, 3);
            // With vassals on, the three seats from the three players up to six are shown as
            // Vassal.
            Assert.Equal(new[] { "LocalPlayer", "Medium AI", "Hard AI", "Vassal", "Vassal", "Vassal" }, shownNames());
            Assert.True(vassalDescription.activeSelf);
            var options = new Dictionary<string, string>();
            list.Configure(options);
            // Traced: min 1, max 6, one AI at level 2 (Medium), one at level 3 (Hard) and 3
            // vassals filling seats four to six.
            Assert.Equal(("1", "6", "1", "1", "3"), (options["minPlayers"], options["maxPlayers"], options["aiLevel2"], options["aiLevel3"], options["vassal"]));

            // Turning vassals off drops back to the three real seats and hides the description.
            list.SetVassalsEnabled(false);
            Assert.Equal(3, list.currentPlayerCount);
            Assert.False(vassalDescription.activeSelf);
        }

        [Fact]
        public void SkirmishStartsWithTheSeatsAILevelsHouseAndTidesOfBattleChosen()
        {
            // Five seats follow: the local player, medium, hard (level 3 on seat 2), medium,
            // medium; Greyjoy is picked for the host and tides of battle are toggled on.
            createScreen(online: false, skirmish: true);
            list.RemoveSlot(5);
            list.SetActiveSlot(2);
            list.AddAI(3);
            pick(FamilyHouses.Greyjoy);
            controller.Event_ToggleTidesOfBattle();

            IronMatchInitData started = CreateMatchStartTests.Played(controller.StartSkirmishMatch);

            // Skirmish is read back as the string True and the starting house by name;
            // TidesOfBattle follows the toggle, and a new start is no reconnect.
            Assert.Equal(("True", "Greyjoy", true, false), (started.ValueForOption("Skirmish", ""), started.options["startingHouse"], started.TidesOfBattle, started.IsReconnect));
            // Only the local seat carries a name; AI seats have none.
            Assert.Equal(new[] { "LocalPlayer", null, null, null, null }, started.ironPlayers.Select(p => p.Name));
            // Difficulty 0 marks the human seat; 2 is Medium and 3 the Hard seat set by AddAI(3).
            Assert.Equal(new[] { 0, 2, 3, 2, 2 }, started.ironPlayers.Select(p => p.Difficulty));
            Assert.Equal(FamilyHouses.Greyjoy, started.ironPlayers[0].StartingHouse);
            // The local seat carries the account id of the player the authentication workflow
            // holds.
            Assert.Equal(new AccountID(AsmodeeNet.Foundation.CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.AuthenticatedPlayer.WWWId), started.ironPlayers[0].accountID);
        }

        [Fact]
        public void HostHousePickedIsPreviewedSeatedAndConfigured()
        {
            createScreen(online: false);
            // Before any pick the preview shows the random placeholder and hides the house info.
            Assert.True(randomHouse.activeSelf);
            Assert.False(houseInfo.activeSelf);
            Assert.Equal("Random", dropdown.options[0].text);

            pick(FamilyHouses.Greyjoy);
            Assert.False(randomHouse.activeSelf);
            Assert.True(houseInfo.activeSelf);
            // Greyjoy's preview is the base-art sprite, compared by reference, and the pick also
            // seats Greyjoy on the host's seat 0.
            Assert.Same(baseArt[FamilyHouses.Greyjoy], housePreview.sprite);
            Assert.Equal(FamilyHouses.Greyjoy, list.GetAllPlayerDatas()[0].House);
            var options = new Dictionary<string, string>();
            // Configure writes the host's house under startingHouse by enum name.
            houseDropdown.Configure(options);
            Assert.Equal("Greyjoy", options["startingHouse"]);

            // A Feast for Crows offers four houses without Greyjoy: the pick goes back to random.
            root.GetComponent<SubscriptionProvider>().Data.GetOne<CreateMatchDataComponent>().UpdateWith(false, true);
            Engine.RunUntil(() => false, 3);
            // Five options: the four affc houses plus Random, and Greyjoy is not among them.
            Assert.Equal(5, dropdown.options.Count);
            Assert.True(randomHouse.activeSelf);
            houseDropdown.Configure(options);
            // With no house chosen the stored value is the enum name None, not the label Random.
            Assert.Equal("None", options["startingHouse"]);

            pick(FamilyHouses.Arryn);
            // With affc on, Arryn's preview comes from the affc table, not the base one.
            Assert.Same(affcArt[FamilyHouses.Arryn], housePreview.sprite);
            Assert.Equal(FamilyHouses.Arryn, list.GetAllPlayerDatas()[0].House);
        }

        [Fact]
        public void FriendClickedTakesTheNextSeatAndLeavesTheFriendsList()
        {
            // An online friend game starts with the local seat and a single Add a player slot.
            createScreen(online: true, friendGame: true);
            Assert.Equal(new[] { "LocalPlayer", "Add a player" }, shownNames());

            var friends = new GameObject("Friends");
            // friends stays inactive while the cells are built, so the entry renderer first runs
            // with both cells in place.
            friends.SetActive(false);
            var entries = friends.AddComponent<FriendsListEntryRenderer>();
            Set(entries, "playersParent", friends.transform);
            var cells = new[] { new Player { WWWId = 11, Name = "Ann" }, new Player { WWWId = 12, Name = "Bob" } }.Select(player =>
            {
                var cell = Child(player.Name, friends.transform).AddComponent<PlayerListModuleCell>();
                cell.Player = player;
                Child("Invite", cell.transform).AddComponent<AddFriendToMatchListener>();
                return cell;
            }).ToList();
            friends.SetActive(true);

            // The player opened the empty seat's menu, then picked Ann from the friends list.
            list.SetActiveSlot(1);
            // Clicking Ann's invite seats her in the active seat 1, and a new Add a player slot
            // follows.
            cells[0].GetComponentInChildren<AddFriendToMatchListener>().Event_OnFriendClicked();
            Engine.RunUntil(() => false, 3);
            Assert.Equal(new[] { "LocalPlayer", "Ann", "Add a player" }, shownNames());
            Assert.Equal(new[] { 11 }, list.GetAllFriendPlayerIds());
            var options = new Dictionary<string, string>();
            list.Configure(options);
            // One friend is invited, and max players counts the two seated players.
            Assert.Equal(("1", "2"), (options["friends"], options["maxPlayers"]));

            // Disabling and re-enabling the list makes it apply the seating again: Ann, now
            // seated, is hidden and Bob stays listed.
            friends.SetActive(false);
            friends.SetActive(true);
            Assert.False(cells[0].gameObject.activeSelf);
            Assert.True(cells[1].gameObject.activeSelf);
        }

        [Fact]
        public void GameInfoModalTakesTheRowDataAndExplainsLiveTablesOnce()
        {
            LandingTests.Boot();
            GenericPrompter prompter = Prompter();
            var modal = LandingTests.Add<LobbyGameInfoModal>("GameInfo", null, m => Set(m, "provider", m.gameObject.AddComponent<SubscriptionProvider>()));
            // Builds a lobby row's provider holding game details for a normal-mode game with the
            // given id.
            SubscriptionProvider row(long gameId)
            {
                var provider = new GameObject("Row" + gameId).AddComponent<SubscriptionProvider>();
                provider.Data = new DataComposition(new GameDetailsComponent(gameId, new GameConfiguration { GameMode = GameConfiguration.Types.GameMode.Normal }, false));
                return provider;
            }

            SubscriptionProvider first = row(1);
            modal.Event_SetGameInfoData(first);
            // The modal takes the row's DataComposition instance itself, and that composition then
            // also holds a PlayerLevelComponent.
            Assert.Same(first.Data, modal.GetComponent<SubscriptionProvider>().Data);
            Assert.NotNull(first.Data.TryGetOne<PlayerLevelComponent>());
            // The first game shown brings up the live-game explanation, which is resolved with
            // choice 0.
            Assert.True(Engine.RunUntil(() => Shown<TMP_Text>(prompter)?.text == "In a live game, every player must play their turn quickly.", 100));
            Shown<GenericPromptBehaviour>(prompter).Event_Resolve(0);
            Assert.True(Engine.RunUntil(() => Shown<GenericPromptBehaviour>(prompter) == null, 100));

            // A second row in the same run shows no prompt, so the explanation appears only once.
            modal.Event_SetGameInfoData(row(2));
            Engine.RunUntil(() => false, 10);
            Assert.Null(Shown<GenericPromptBehaviour>(prompter));
        }

        [Fact]
        public void HouseSentToTheServerIsTheHouseReadBack()
        {
            LandingTests.Boot();
            // Player 2's pregame data carries Tyrell as user-data bytes; the human and AI seats
            // carry their houses in protobuf form.
            var pregame = new PlayerPregameData { PlayerId = 2, Data = Google.Protobuf.ByteString.CopyFrom(FamilyHouses.Tyrell.AsUserData()) };
            var seats = new[] { new IronCanis.networking.protobuf.IronHumanPlayer { House = FamilyHouses.Stark.GetProtobufHouseForFamilyHouse() } };
            var ai = new[] { new IronCanis.networking.protobuf.IronAIPlayer { House = FamilyHouses.Arryn.GetProtobufHouseForFamilyHouse() } };

            var taken = FamilyHouseUtil.GetConsumedHousesForMatch(seats, ai, new[] { pregame });

            // Houses from all three sources are collected, and sorting by name makes the check
            // independent of order.
            Assert.Equal(new[] { FamilyHouses.Arryn, FamilyHouses.Stark, FamilyHouses.Tyrell }, taken.OrderBy(h => h.ToString()));
        }

        [Fact]
        public void SummonSoundsComeBackTenSecondsLaterAtTheEffectsVolume()
        {
            // 0.4 is the effects volume the summon category should return to once the delay is
            // over.
            iron.prefs.Prefs.SFXVolume.Set(0.4f);
            AudioController.SetCategoryVolume("Summon", 0);

            solnerex.core.commands.CommandUtil.Execute(new iron.match.audio.UnmuteSummonAudioAfterDelay());
            // Checked either side of the ten-second delay: still 0 at 9.5 seconds, 0.4 after 10.5.
            Engine.RunUntil(() => Time.time > 9.5f);
            Assert.Equal(0f, AudioController.GetCategoryVolume("Summon"));
            Engine.RunUntil(() => Time.time > 10.5f);
            Assert.Equal(0.4f, AudioController.GetCategoryVolume("Summon"));

            // With effects muted, a second command started near 10.5 seconds leaves the category
            // at 0 past its own delay, checked at 21 seconds.
            iron.prefs.Prefs.SFXMuted.Set(true);
            solnerex.core.commands.CommandUtil.Execute(new iron.match.audio.UnmuteSummonAudioAfterDelay());
            Engine.RunUntil(() => Time.time > 21f);
            Assert.Equal(0f, AudioController.GetCategoryVolume("Summon"));
        }

        [Fact]
        public void HelperTipShowsBothTextsAndIsClearedWhenItsToggleGoes()
        {
            LandingTests.Boot();
            var hud = new GameObject("Hud");
            // hud stays inactive while its fields are set, so the tips and toggle start with every
            // reference in place.
            hud.SetActive(false);
            var tips = hud.AddComponent<iron.match.helperTips.HelperTips>();
            var info = Child("TipInfo", hud.transform);
            info.SetActive(false);
            var text = Child("TipText", info.transform).AddComponent<TMP_Text>();
            Set(tips, "tipInfo", info);
            Set(tips, "tipText", text);
            Set(tips, "delimiter", " / ");
            Set(tips, "anim", hud.AddComponent<Animator>());
            var toggle = Child("Toggle", hud.transform).AddComponent<iron.match.helperTips.ShowHelperTipToggle>();
            Set(toggle, "key", "tips.power");
            Set(toggle, "secondaryKey", "tips.power.more");
            hud.SetActive(true);

            toggle.Event_ShowTip(true);
            Assert.True(info.activeSelf);
            // Both keys are joined by the delimiter " / ".
            Assert.Equal("tips.power / tips.power.more", text.text);

            // Deactivating only the toggle's object is enough to hide the tip info and empty its
            // text.
            toggle.gameObject.SetActive(false);
            Assert.False(info.activeSelf);
            Assert.Equal("", text.text);
        }
    }
}
