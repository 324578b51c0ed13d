/*
 * Keeps a row of house toggles in step with the houses an online match still offers.
 * UpdateAvailableHouses takes the houses allowed for the slot count and expansions, removes those
 * other players consumed, and shows only the matching toggles, always keeping None. If the current
 * choice is no longer offered, it switches back to None. Event_UpdateSelectedHouse, called when a
 * toggle changes, reads back which toggle is on into SelectedHouse.
 */
using System.Collections.Generic;
using System.Linq;
using IronCanis.data;
using gamelib.match.create;
using UnityEngine;
using UnityEngine.UI;

namespace iron.match.create
{

    public class OnlineHouseSelection : MonoBehaviour
    {
        public FamilyHouses SelectedHouse { get { return selectedHouse;  } }

        [SerializeField]
        private List<HouseSelection> houseSelectionIcons = default;

        private FamilyHouses selectedHouse = FamilyHouses.None;
        private HashSet<FamilyHouses> consumedHouses = null;

        public void UpdateAvailableHouses(HashSet<FamilyHouses> consumedHouses, int totalSpots, bool feastForCrowsEnabled, bool danceWithDragonsEnabled)
        {
            IEnumerable<FamilyHouses> availableHouses = MatchTypeHouseAvailability.GetAvailableHouses(totalSpots, feastForCrowsEnabled, danceWithDragonsEnabled);
            var availableHousesList = availableHouses.ToList();

            // LINQ Except uses set semantics, so besides dropping consumed houses it also
            // collapses any duplicates in the list.
            availableHousesList = availableHousesList.Except(consumedHouses).ToList();

            // None is put back even if it was consumed or never listed, so the player can always
            // leave the house choice open.
            if (!availableHousesList.Contains(FamilyHouses.None))
            {
                availableHousesList.Add(FamilyHouses.None);
            }

            foreach (var selection in houseSelectionIcons)
            {
                var house = selection.House;
                var button = selection.Icon;
                button.gameObject.SetActive(availableHousesList.Contains(house));
            }

            // Example: Arryn is selected and another player then takes Arryn; the Arryn toggle is
            // switched off and the None toggle on, so the toggles and selectedHouse agree again.
            if (selectedHouse != FamilyHouses.None && !availableHousesList.Contains(selectedHouse))
            {
                setToggleValueForHouse(selectedHouse, false);
                selectedHouse = FamilyHouses.None;
                setToggleValueForHouse(FamilyHouses.None, true);
            }
        }

        public void Event_UpdateSelectedHouse(bool value)
        {
            // Toggles report both turning off and turning on; only the "on" call is acted on,
            // since the previous toggle switching off carries no new choice.
            if (!value)
            {
                return;
            }

            // If several toggles are on, the last one in list order wins; if none is on,
            // selectedHouse keeps its old value.
            foreach (HouseSelection houseSelection in houseSelectionIcons)
            {
                if (houseSelection.Icon.isOn)
                {
                    selectedHouse = houseSelection.House;
                }
            }
        }

        /// <summary>
        /// Sets only the first entry whose House matches; a house with no entry is ignored.
        /// </summary>
        private void setToggleValueForHouse(FamilyHouses familyHouse, bool value)
        {
            foreach (HouseSelection houseSelection in houseSelectionIcons)
            {
                if (houseSelection.House == familyHouse)
                {
                    houseSelection.Icon.isOn = value;
                    return;
                }
            }
        }

        /// <summary>
        /// Serializable so that each house/toggle pair can be filled in from the Unity inspector.
        /// </summary>
        [System.Serializable]
        private struct HouseSelection
        {
            public FamilyHouses House;
            public Toggle Icon;
        }
    }
}
