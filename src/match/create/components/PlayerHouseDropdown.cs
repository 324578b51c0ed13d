/*
 * Picks the local player's starting house and publishes a preview of it. HouseInfoDataComponent
 * holds the previewed house, its archetype and the expansion flags. PlayerHouseDropdown rebuilds
 * its option list whenever the create-match settings change, keeps the previous choice if the new
 * list still has it, and pushes the selection into the preview data and CreateGamePlayerList.
 * Configure writes the choice into the match options as "startingHouse".
 */
using System;
using System.Collections.Generic;
using Canis.utils.localization;
using solnerex.core.data.composition;
using iron.match.components;
using iron.match.create.components;
using IronCanis.archetypes;
using IronCanis.archetypes.houseArchs;
using IronCanis.archetypes.houseArchs.ADanceWithDragons;
using IronCanis.archetypes.houseArchs.AFeastForCrows;
using IronCanis.archetypes.houseArchs.Vassals;
using IronCanis.data;
using TMPro;
using UnityEngine;
using Utils;
using IronArchetypes = IronCanis.archetypes.IronArchetypes;

namespace iron.match.create.components
{
    /// <summary>
    /// Version adds a private counter to the base version, so setting House or Archetype to a new
    /// value raises Version without markDirty, while expansion updates go through markDirty.
    /// </summary>
    public class HouseInfoDataComponent : VersionedDataComponent
    {
        public bool FeastForCrows { get; private set; }

        public bool DanceWithDragons { get; private set; }

        private ulong myVersion = 1;

        private FamilyHouses house;
        public FamilyHouses House
        {
            get { return house; }
            set
            {
                // Setting the same house again leaves the version unchanged, so subscribers do not
                // redraw.
                if (house != value)
                {
                    house = value;
                    myVersion++;
                }
            }
        }

        private IronArchetype archetype;
        public IronArchetype Archetype
        {
            get { return archetype; }
            set
            {
                if (value != Archetype)
                {
                    archetype = value;
                    myVersion++;
                }
            }
        }

        /// <summary>
        /// Assigns the fields directly, so the initial values do not raise the version.
        /// </summary>
        public HouseInfoDataComponent(FamilyHouses pHouse, IronArchetype pArch)
        {
            house = pHouse;
            archetype = pArch;
        }

        /// <summary>
        /// Calls markDirty on every call, even when both flags already match.
        /// </summary>
        public void UpdateExpansions(bool feastForCrows, bool danceWithDragons)
        {
            if (FeastForCrows != feastForCrows)
            {
                FeastForCrows = feastForCrows;
            }

            if (DanceWithDragons != danceWithDragons)
            {
                DanceWithDragons = danceWithDragons;
            }

            markDirty();
        }

        public override ulong Version
        {
            // Example: a base version of 3 plus two house changes (myVersion 3) gives 6.
            get { return base.Version + myVersion; }
        }
    }
}

namespace iron.match.create
{
    public class PlayerHouseDropdown : VersionedSubscriber<CreateMatchDataComponent>, IConfigureMatchOptions
    {
        public bool ReadyToStart
        {
            get { return true; }
        }

        [SerializeField]
        private TMP_Dropdown houseDropdown = null;

        [SerializeField]
        private SubscriptionProvider houseInfoProvider = null;

        [SerializeField]
        private List<TMP_Dropdown.OptionData> threePlayerOptions = default;

        [SerializeField]
        private List<TMP_Dropdown.OptionData> fourPlayerOptions = default;

        [SerializeField]
        private List<TMP_Dropdown.OptionData> fivePlayerOptions = default;

        [SerializeField]
        private List<TMP_Dropdown.OptionData> sixPlayerOptions = default;

        [SerializeField]
        private List<TMP_Dropdown.OptionData> affcPlayerOptions = default;

        [SerializeField] private CreateGamePlayerList createGamePlayerList = null;

        private HouseInfoDataComponent houseInfoDataComponent = null;

        /// <summary>
        /// Publishes an empty preview (house None, no archetype) so subscribers of
        /// houseInfoProvider have data before any selection.
        /// </summary>
        protected override void start()
        {
            houseInfoDataComponent = new HouseInfoDataComponent(FamilyHouses.None, null);

            houseInfoProvider.Data = new global::solnerex.core.data.composition.DataComposition(houseInfoDataComponent);
        }

        protected override void onDisable()
        {
            base.onDisable();

            // Resets the dropdown to entry 0, the random option, each time it is disabled.
            houseDropdown.value = 0;
        }

        protected override void dirtyUpdate()
        {
            FamilyHouses previousSelection = default(FamilyHouses);
            // Reads the currently shown house from its text before the option list is replaced;
            // previousSelection starts as default(FamilyHouses).
            Utils.EnumUtil.TryParse(houseDropdown.options[houseDropdown.value].text, ref previousSelection);

            var playerCount = model.PlayerCount;

            List<TMP_Dropdown.OptionData> playerDropdown = null;
            // With no expansions the list depends on player count, and any count other than 3, 4
            // or 5 uses the six-player list. Feast for Crows is checked before Dance with Dragons,
            // so if both are on the AFFC list is used.
            if (model.NoExpansions)
            {
                switch (playerCount)
                {
                    case 3:
                        playerDropdown = threePlayerOptions;
                        break;
                    case 4:
                        playerDropdown = fourPlayerOptions;
                        break;
                    case 5:
                        playerDropdown = fivePlayerOptions;
                        break;
                    case 6:
                    default:
                        playerDropdown = sixPlayerOptions;
                        break;
                }
            }
            else if (model.FeastForCrowsOn)
            {
                playerDropdown = affcPlayerOptions;
            }
            else if (model.DanceWithDragonsOn)
            {
                playerDropdown = sixPlayerOptions;
            }

            // Entry 0 of each list is relabelled with the localized random text before the list is
            // assigned.
            playerDropdown[0].text = L.LT("pve.dropdown.random");
            houseDropdown.options = playerDropdown;

            // Finds the previous house in the new list; if several entries match, the last index
            // wins, and if none match, position 0 (random) is used.
            int newPosition = 0;
            for (int i = 0; i < houseDropdown.options.Count; i++)
            {
                FamilyHouses newValue = default(FamilyHouses);
                Utils.EnumUtil.TryParse(houseDropdown.options[i].text, ref newValue);
                if (previousSelection == newValue)
                {
                    newPosition = i;
                }
            }

            houseDropdown.value = newPosition;

            // always occupies the top spot
            houseDropdown.options[0].text = L.LT("pve.dropdown.random");

            // Expansion flags are pushed into the preview data on every update, and this always
            // marks it dirty.
            houseInfoDataComponent.UpdateExpansions(model.FeastForCrowsOn, model.DanceWithDragonsOn);

            // Called directly, so the preview and the player list refresh on every settings
            // change.
            Event_UpdatePreview(newPosition);
        }

        public void Configure(Dictionary<string, string> matchOptions)
        {
            FamilyHouses house = default(FamilyHouses);

            // If the text does not parse as a house name, as with the random entry, None is sent.
            if (!Utils.EnumUtil.TryParse(houseDropdown.options[houseDropdown.value].text, ref house))
            {
                matchOptions["startingHouse"] = FamilyHouses.None.ToString();
                return;
            }

            matchOptions["startingHouse"] = house.ToString();
        }

        public void Event_UpdatePreview(int value)
        {
            FamilyHouses house;
            // On failure Enum.TryParse leaves house as default(FamilyHouses).
            Enum.TryParse(houseDropdown.options[value].text, out house);

            IronArchetype archetype = getArchetypeFromHouse(house);

            HouseInfoDataComponent houseInfoDataComponent;
            // Updates the published component in place when it exists, raising its version only
            // for changed values; otherwise publishes a new composition.
            if (houseInfoProvider.Data != null && houseInfoProvider.Data.TryGetOne(out houseInfoDataComponent))
            {
                houseInfoDataComponent.House = house;
                houseInfoDataComponent.Archetype = archetype;
            }
            else
            {
                houseInfoProvider.Data = new global::solnerex.core.data.composition.DataComposition(new HouseInfoDataComponent(house, archetype));
            }

            // Slot 0 is made active first, so the dropdown always sets the first slot's house; the
            // list is then asked to validate the current house selections.
            createGamePlayerList.SetActiveSlot(0);
            createGamePlayerList.ChangeActivePlayerHouse(house);
            createGamePlayerList.ValidateCurrentHouseSelections();
        }

        /// <summary>
        /// Precedence is Vassals, then Dance with Dragons, then Feast for Crows, then the base
        /// game. Tyrell, Martell and Greyjoy have no AFFC form and fall back to the base archetype.
        /// Arryn has only vassal and AFFC forms, so with no flags it still gets the AFFC archetype.
        /// Other houses return null, as does the cast when the fetched object is not an
        /// IronArchetype.
        /// </summary>
        private IronArchetype getArchetypeFromHouse(FamilyHouses house)
        {
            bool isVassals = model.Vassals;
            bool isASolneRex = model.DanceWithDragonsOn;
            bool isAFfC = model.FeastForCrowsOn;

            switch (house)
            {
                case FamilyHouses.Stark:
                    return (isVassals ? IronArchetypes.Instance.Get(HouseStarkVassal.archID) :
                           isASolneRex ? IronArchetypes.Instance.Get(ADWDStark.archID) :
                           isAFfC ? IronArchetypes.Instance.Get(AFFCStark.archID) :
                           IronArchetypes.Instance.Get(HouseStark.archID)) as IronArchetype;
                case FamilyHouses.Tyrell:
                    return (isVassals ? IronArchetypes.Instance.Get(HouseTyrellVassal.archID) :
                           isASolneRex ? IronArchetypes.Instance.Get(ADWDTyrell.archID) :
                           IronArchetypes.Instance.Get(HouseTyrell.archID)) as IronArchetype;
                case FamilyHouses.Lannister:
                    return (isVassals ? IronArchetypes.Instance.Get(HouseLannisterVassal.archID) :
                           isASolneRex ? IronArchetypes.Instance.Get(ADWDLannister.archID) :
                           isAFfC ? IronArchetypes.Instance.Get(AFFCLannister.archID) :
                           IronArchetypes.Instance.Get(HouseLannister.archID)) as IronArchetype;
                case FamilyHouses.Martell:
                    return (isVassals ? IronArchetypes.Instance.Get(HouseMartellVassal.archID) :
                           isASolneRex ? IronArchetypes.Instance.Get(ADWDMartell.archID) :
                           IronArchetypes.Instance.Get(HouseMartell.archID)) as IronArchetype;
                case FamilyHouses.Greyjoy:
                    return (isVassals ? IronArchetypes.Instance.Get(HouseGreyjoyVassal.archID) :
                           isASolneRex ? IronArchetypes.Instance.Get(ADWDGreyjoy.archID) :
                           IronArchetypes.Instance.Get(HouseGreyjoy.archID)) as IronArchetype;
                case FamilyHouses.Baratheon:
                    return (isVassals ? IronArchetypes.Instance.Get(HouseBaratheonVassal.archID) :
                           isASolneRex ? IronArchetypes.Instance.Get(ADWDBaratheon.archID) :
                           isAFfC ? IronArchetypes.Instance.Get(AFFCBaratheon.archID) :
                           IronArchetypes.Instance.Get(HouseBaratheon.archID)) as IronArchetype;
                case FamilyHouses.Arryn:
                    return (isVassals ? IronArchetypes.Instance.Get(HouseArrynVassal.archID) :
                           IronArchetypes.Instance.Get(AFFCArryn.archID)) as IronArchetype;
                default:
                    return null;
            }
        }
    }
}
