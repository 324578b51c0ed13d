/*
 * Carries a house and its objective score; both are set once in the constructor and read by
 * ObjectiveItemRenderer.
 */
using solnerex.core.data.composition;
using IronCanis.data;

namespace iron.match.renderers.objectives
{
    public class ObjectiveHouseItemData : VersionedDataComponent
    {
        public int Score { get; private set; }
        public FamilyHouses House { get; private set; }

        public ObjectiveHouseItemData(FamilyHouses house, int score)
        {
            House = house;
            Score = score;
        }
    }
}
