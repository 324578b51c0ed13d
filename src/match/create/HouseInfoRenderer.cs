/*
 * Shows a house's starting setup in match creation: preview art, track positions, supply, castles
 * and a per-area list of starting units, all read from the model's archetype attributes. With no
 * archetype selected, it shows the default placeholder and "?" for every stat. Units are tallied
 * into a dictionary keyed by map node through parseStartingUnits and addUnitToStartingUnits, then
 * turned into one localized line per node.
 */
using System.Collections.Generic;
using System.Linq;
using Canis.utils.localization;
using solnerex.core.match;
using IronCanis.data;
using IronCanis.data.attributes;
using iron.match.create.components;
using iron.match.renderers.map.garrison;
using iron.match.renderers.player;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Canis.utils.ids;
using IronCanis.archetypes;
using gamelib.match.commands.archetypeassignment;

namespace iron.match.create
{
    public class HouseInfoRenderer : VersionedSubscriber<HouseInfoDataComponent>
    {
        /// <summary>
        /// There are three sprite tables: base game, DanceWithDragons and FeastForCrows.
        /// dirtyUpdate picks one from the model's expansion flags.
        /// </summary>
        [SerializeField] 
        private HouseSpritePair[] housePreviews;
        [SerializeField]
        private HouseSpritePair[] adwdHousePreviews;
        [SerializeField]
        private HouseSpritePair[] affcHousePreviews;
        [SerializeField] 
        private Sprite randomDefaultSprite;
        [SerializeField]
        private GameObject randomDefaultObject;
        [SerializeField]
        private GameObject houseInfoObject;
        [SerializeField] 
        private Image housePreview;
        [SerializeField] 
        private TMP_Text StartingUnitsText;
        [SerializeField] 
        private TMP_Text ThronePosition;
        [SerializeField] 
        private TMP_Text SwordPosition;
        [SerializeField] 
        private TMP_Text RavenPosition;
        [SerializeField] 
        private TMP_Text Supply;
        [SerializeField] 
        private TMP_Text Castles;

        /// <summary>
        /// The dictionary is reused across updates and cleared before each tally.
        /// </summary>
        private Dictionary<IronNodeIndex, StartingUnits> startingUnits = new Dictionary<IronNodeIndex, StartingUnits>();

        private enum StartingUnitType
        {
            Ship,
            Knight,
            Footman,
            SiegeEngine
        }

        /// <summary>
        /// Because this is a struct, dictionary lookups return copies, so addUnitToStartingUnits
        /// has to write the updated value back.
        /// </summary>
        private struct StartingUnits
        {
            public int Footmen;
            public int Knights;
            public int Ships;
            public int SiegeEngines;
        }

        protected override void dirtyUpdate()
        {
            // A null archetype means no house is chosen yet, which is the random or default case.
            bool houseSelected = model.Archetype != null;
            houseInfoObject.SetActive(houseSelected);
            randomDefaultObject.SetActive(!houseSelected);

            if (!houseSelected)
            {
                this.housePreview.sprite = randomDefaultSprite;
                StartingUnitsText.text = string.Empty;
                ThronePosition.text = "?";
                SwordPosition.text = "?";
                RavenPosition.text = "?";
                Supply.text = "?";
                Castles.text = "?";
                return;
            }

            HouseSpritePair[] housePreview = null;
            // FeastForCrows is checked before DanceWithDragons, so if both are set the
            // FeastForCrows art is used.
            if (model.FeastForCrows)
            {
                housePreview = affcHousePreviews;
            }
            else if (model.DanceWithDragons)
            {
                housePreview = adwdHousePreviews;
            }
            else
            {
                housePreview = housePreviews;
            }

            Sprite houseSprite = HouseSpritePair.GetHouseSprite(housePreview, model.House);
            this.housePreview.sprite = houseSprite;
            // Track spots are stored zero-based and shown one-based. For example, a stored
            // IronThroneSpot of 0 displays as "1".
            ThronePosition.text = (model.Archetype.GetAttributeValue<int>(IronAttributes.IronThroneSpot)+1).ToString();
            SwordPosition.text = (model.Archetype.GetAttributeValue<int>(IronAttributes.FiefdomSpot)+1).ToString();
            RavenPosition.text = (model.Archetype.GetAttributeValue<int>(IronAttributes.KingsCourtSpot)+1).ToString();
            // Supply and Score default to 0, so a missing attribute shows "0" instead of failing.
            Supply.text = model.Archetype.GetAttributeValue(IronAttributes.Supply, 0).ToString();
            Castles.text = model.Archetype.GetAttributeValue(IronAttributes.Score, 0).ToString();

            // Starting Units
            startingUnits.Clear();
            // Each array holds one node per unit, so a repeated node means several units. For
            // example, StartingShips [A, A] tallies 2 ships at A. A missing attribute yields an
            // empty array.
            IronNodeIndex[] sieges = model.Archetype.GetAttributeValue(IronAttributes.StartingSiegeEngines, new IronNodeIndex[0]);
            parseStartingUnits(sieges, StartingUnitType.SiegeEngine);

            IronNodeIndex[] ships = model.Archetype.GetAttributeValue(IronAttributes.StartingShips, new IronNodeIndex[0]);
            parseStartingUnits(ships, StartingUnitType.Ship);

            IronNodeIndex[] knights = model.Archetype.GetAttributeValue(IronAttributes.StartingKnights, new IronNodeIndex[0]);
            parseStartingUnits(knights, StartingUnitType.Knight);

            IronNodeIndex[] footmen = model.Archetype.GetAttributeValue(IronAttributes.StartingFootmen, new IronNodeIndex[0]);
            parseStartingUnits(footmen, StartingUnitType.Footman);
            string text = "";
            // Builds one line per node in dictionary order: the localized node name, " - ", then
            // the non-zero counts joined by commas in the order footmen, knights, ships, siege
            // engines. For example, 2 footmen and 1 knight give "name - footmen text,knights
            // text".
            foreach (var IronNodeIndex in startingUnits.Keys)
            {
                string[] arr = new string[4];
                arr[0] = startingUnits[IronNodeIndex].Footmen > 0 ? L.LT("pve.startingUnits.footman", startingUnits[IronNodeIndex].Footmen) : string.Empty;
                arr[1] = startingUnits[IronNodeIndex].Knights > 0 ? L.LT("pve.startingUnits.knights", startingUnits[IronNodeIndex].Knights) : string.Empty;
                arr[2] = startingUnits[IronNodeIndex].Ships > 0 ? L.LT("pve.startingUnits.ships", startingUnits[IronNodeIndex].Ships) : string.Empty;
                arr[3] = startingUnits[IronNodeIndex].SiegeEngines > 0 ? L.LT("pve.startingUnits.siegeEngines", startingUnits[IronNodeIndex].SiegeEngines) : string.Empty;
                text += L.LT("mapNode." + IronNodeIndex.ToString()) + " - " + string.Join(",", arr.Where( a=>!string.IsNullOrEmpty(a)))+"\n";
            }
            StartingUnitsText.text = text;
        }

        private void parseStartingUnits(IronNodeIndex[] startingLocations, StartingUnitType unitType)
        {
            foreach (var node in startingLocations)
            {
                addUnitToStartingUnits(node, unitType);
            }
        }

        private void addUnitToStartingUnits(IronNodeIndex node, StartingUnitType unitType)
        {
            // The first unit at a node creates a zero-count entry.
            if (!startingUnits.ContainsKey(node))
            {
                startingUnits.Add(node, new StartingUnits());
            }
            var current = startingUnits[node];
            switch (unitType)
            {
                case StartingUnitType.SiegeEngine:
                    current.SiegeEngines++; break;
                case StartingUnitType.Ship:
                    current.Ships++; break;
                case StartingUnitType.Knight:
                    current.Knights++; break;
                case StartingUnitType.Footman:
                    current.Footmen++; break;
            }
            // Writes the modified struct copy back; without this the increment would be lost.
            startingUnits[node] = current;
        }
    }
}
