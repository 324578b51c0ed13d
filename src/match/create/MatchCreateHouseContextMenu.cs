/*
 * Runs a house-picker menu. On Start it maps each child CreateGamePlayerHouseButton's house to its
 * Button, then RefreshAvailableHouses shows only the houses the current create-match settings
 * allow and disables any house another slot has locked. ConsumeHouse, ReleaseHouse and
 * ReleaseAllHouses only edit the lock set, so their effect appears at the next refresh.
 * SetPlayerData publishes the chosen slot's data to the menu's own provider for its subscribers.
 */
using Attributes;
using IronCanis.archetypes;
using IronCanis.data;
using System.Collections.Generic;
using System.Linq;
using gamelib.match.create;
using UnityEngine;
using UnityEngine.Events;
using iron.asmodee;
using iron.logging;
using iron.match.create.components;
using iron.match.components;
using UnityEngine.UI;

namespace iron.match.create
{
    public class MatchCreateHouseContextMenu : MonoBehaviour
    {
        [SerializeField] private UnityEvent onDisableEvent = null;

        [SerializeField] private SubscriptionProvider contextMenuProvider = null;

        [SerializeField] private SubscriptionProvider createMatchProvider = null;

        /// <summary>
        /// A HashSet, so consuming the same house twice leaves one entry and releasing a house that
        /// was never locked does nothing.
        /// </summary>
        private HashSet<FamilyHouses> lockedHouses = new HashSet<FamilyHouses>();
        private Dictionary<FamilyHouses, Button> houseButtons = new Dictionary<FamilyHouses, Button>();


        private void Start()
        {
            foreach (var houseButton in GetComponentsInChildren<CreateGamePlayerHouseButton>())
            {
                // If two buttons report the same house, the later one in child order replaces the
                // earlier one in the map.
                houseButtons[houseButton.House] = houseButton.GetComponent<Button>();
            }
            RefreshAvailableHouses();
        }

        public void RefreshAvailableHouses()
        {
            var createMatchDataComponent = createMatchProvider.Data.GetOne<CreateMatchDataComponent>();
            var availableHouses = MatchTypeHouseAvailability.GetAvailableHouses(createMatchDataComponent.PlayerCount, createMatchDataComponent.FeastForCrowsOn, createMatchDataComponent.DanceWithDragonsOn);

            foreach (FamilyHouses house in houseButtons.Keys)
            {
                Button houseButton = houseButtons[house];
                // Hides the button's parent object rather than the button itself, removing the
                // whole entry for houses that the player count and expansion flags rule out.
                houseButton.transform.parent.gameObject.SetActive(availableHouses.Contains(house));
            }

            // Second pass: a house that is allowed but locked stays visible and is greyed out
            // instead of hidden.
            foreach (FamilyHouses house in houseButtons.Keys)
            {
                Button houseButton = houseButtons[house];
                houseButton.interactable = !lockedHouses.Contains(house);
            }
        }

        private void OnDisable()
        {
            onDisableEvent?.Invoke();
        }

        public void SetPlayerData(PlayerSlotData playerSlotData)
        {
            // Replaces the provider's data with a new composition around playerSlotData.Clone(),
            // so subscribers of contextMenuProvider switch to the slot that opened the menu.
            contextMenuProvider.Data = new global::solnerex.core.data.composition.DataComposition(playerSlotData.Clone());
        }
        public void ConsumeHouse(FamilyHouses house) { lockedHouses.Add(house); }

        public void ReleaseHouse(FamilyHouses house) { lockedHouses.Remove(house); }

        public void ReleaseAllHouses() { lockedHouses.Clear(); }

    }
}
