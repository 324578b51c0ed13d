using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using iron.asmodee;
using iron.match.components;
using iron.match.create;
using iron.match.create.components;
using solnerex.core.data.composition;
using IronCanis.data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Iron.Tests.PromptTests;

namespace Iron.Tests
{
    public class CreateMatchTests : IDisposable
    {
        private static readonly FamilyHouses[] houses =
        {
            FamilyHouses.Stark, FamilyHouses.Lannister, FamilyHouses.Baratheon, FamilyHouses.Greyjoy,
            FamilyHouses.Tyrell, FamilyHouses.Martell, FamilyHouses.Arryn
        };

        private GameObject root;
        private CreateGamePlayerList list;
        private MatchCreateHouseContextMenu houseMenu;
        private GameObject vassalDescription;
        private readonly List<SubscriptionProvider> slots = new List<SubscriptionProvider>();
        private readonly Dictionary<FamilyHouses, CreateGamePlayerHouseButton> houseButtons = new Dictionary<FamilyHouses, CreateGamePlayerHouseButton>();

        public CreateMatchTests()
        {
            Engine.Reset();
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "iron-tests-" + Guid.NewGuid().ToString("N"));
            new GameObject("CoreApplication").AddComponent<SOLNEREXCoreApplication>();
        }

        public void Dispose()
        {
            Engine.Reset();
        }

        // The create-match screen as the scene holds it: the seat list with six slots drawn by name,
        // and the house menu with a button for each house.
        private void createScreen(bool online)
        {
            root = new GameObject("CreateMatch");
            root.SetActive(false);
            var matchProvider = root.AddComponent<SubscriptionProvider>();
            matchProvider.Data = new DataComposition(new CreateMatchDataComponent());

            houseMenu = child("HouseMenu", root).AddComponent<MatchCreateHouseContextMenu>();
            Set(houseMenu, "createMatchProvider", matchProvider);
            Set(houseMenu, "contextMenuProvider", houseMenu.gameObject.AddComponent<SubscriptionProvider>());

            list = child("Players", root).AddComponent<CreateGamePlayerList>();
            for (int i = 0; i < 6; i++)
            {
                var slot = child("Slot" + i, list.gameObject).AddComponent<SubscriptionProvider>();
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
                var button = child(house.ToString(), child("Frame" + house, houseMenu.gameObject)).AddComponent<CreateGamePlayerHouseButton>();
                button.gameObject.AddComponent<Button>();
                Set(button, "house", house);
                Set(button, "createGamePlayerList", list);
                houseButtons[house] = button;
            }
            root.SetActive(true);
            Engine.RunUntil(() => false, 5);
        }

        private static GameObject child(string name, GameObject parent)
        {
            var gameObject = new GameObject(name);
            gameObject.transform.SetParent(parent.transform);
            return gameObject;
        }

        private List<string> shownNames() =>
            slots.Where(s => s.gameObject.activeSelf).Select(s => s.GetComponent<TMP_Text>().text).ToList();

        private bool houseShown(FamilyHouses house) => houseButtons[house].transform.parent.gameObject.activeSelf;

        private bool houseFree(FamilyHouses house) => houseButtons[house].GetComponent<Button>().interactable;

        [Fact]
        public void SeatsAreRemovedAddedHousedAndFilledWithVassals()
        {
            createScreen(online: false);
            Assert.Equal(new[] { "generic.defaultPlayerName", "ai.medium", "ai.medium", "ai.medium", "ai.medium", "ai.medium" }, shownNames());

            list.RemoveSlot(5);
            list.RemoveSlot(4);
            list.SetActiveSlot(2);
            list.AddAI(3);
            Engine.RunUntil(() => false, 3);
            Assert.Equal(new[] { "generic.defaultPlayerName", "ai.medium", "ai.hard", "ai.medium", "create.addplayer" }, shownNames());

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

            list.SetActiveSlot(-1);
            list.SetVassalsEnabled(true);
            Engine.RunUntil(() => false, 3);
            Assert.Equal(new[] { "generic.defaultPlayerName", "ai.medium", "ai.hard", "vassal", "vassal", "vassal" }, shownNames());
            Assert.True(vassalDescription.activeSelf);
            var options = new Dictionary<string, string>();
            list.Configure(options);
            Assert.Equal(("1", "6", "1", "1", "3"), (options["minPlayers"], options["maxPlayers"], options["aiLevel2"], options["aiLevel3"], options["vassal"]));

            list.SetVassalsEnabled(false);
            Assert.Equal(3, list.currentPlayerCount);
            Assert.False(vassalDescription.activeSelf);
        }
    }
}
