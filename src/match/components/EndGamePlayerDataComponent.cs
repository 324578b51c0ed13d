/*
 * Holds one player's final standing and counts at the end of a match, all set once in the
 * constructor. The setters are private and nothing changes the values afterwards.
 */
using Canis.utils.ids;
using solnerex.core.data.composition;
using IronCanis.data;

namespace iron.match.components
{
    public class EndGamePlayerDataComponent : VersionedDataComponent
    {
        public AccountID AccountID { get; private set; }
        public string Name { get; private set; }
        public int Placement { get; private set; }
        public int Castles { get; private set; }
        public int Regions { get; private set; }
        public int Supplies { get; private set; }
        public int Throne { get; private set; }
        public FamilyHouses House { get; private set; }

        /// <summary>
        /// Unlike most components here, the constructor doesn't call markDirty. The arguments are
        /// stored as given, with no checks on range or null.
        /// </summary>
        public EndGamePlayerDataComponent(
            AccountID pAccount, 
            string pName,
            int pPlacement,
            int pCastles,
            int pRegions,
            int pSupplies,
            int pThrone,
            FamilyHouses pHouse)
        {
            AccountID = pAccount;
            Name = pName;
            Placement = pPlacement;
            Castles = pCastles;
            Regions = pRegions;
            Supplies = pSupplies;
            Throne = pThrone;
            House = pHouse;
        }
    }
}
