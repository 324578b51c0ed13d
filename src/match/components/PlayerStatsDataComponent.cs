/*
 * Holds one player's name, place, score and counts of regions, supplies and throne. The name is
 * fixed at construction; the other values change through two update methods, which mark the
 * component dirty only on a change.
 */
using solnerex.core.data.composition;

namespace iron.match.components
{
    public class PlayerStatsDataComponent : VersionedDataComponent
    {
        public int Place { get; private set; }
        public string Name { get; }
        public int Score { get; private set; }
        public int Regions { get; private set; }
        public int Supplies { get; private set; }
        public int Throne { get; private set; }

        /// <summary>
        /// Place isn't a parameter and stays 0 until UpdatePlace is called; the constructor always
        /// marks dirty.
        /// </summary>
        public PlayerStatsDataComponent(string name, int score, int regions, int supplies, int throne)
        {
            Name = name;
            Score = score;
            Regions = regions;
            Supplies = supplies;
            Throne = throne;

            markDirty();
        }

        public void UpdateWith(int score, int regions, int supplies, int throne)
        {
            // The changes are gathered into one flag, so one call marks dirty at most once however
            // many of the four values differ.
            bool changed = false;
            
            if (Score != score)
            {
                Score = score;
                changed = true;
            }
            
            if (Regions != regions)
            {
                Regions = regions;
                changed = true;
            }
            
            if (Supplies != supplies)
            {
                Supplies = supplies;
                changed = true;
            }
            
            if (Throne != throne)
            {
                Throne = throne;
                changed = true;
            }

            if (changed)
            {
                markDirty();
            }
        }

        public void UpdatePlace(int place)
        {
            if (Place != place)
            {
                Place = place;
                markDirty();
            }
        }
    }
}
