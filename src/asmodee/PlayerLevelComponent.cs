/*
 * Versioned data holding a player's karma, rank score and authenticated flag. The constructor
 * starts with Authenticated true and marks the component dirty.
 */
using solnerex.core.data.composition;

namespace iron.asmodee
{
    public class PlayerLevelComponent : VersionedDataComponent
    {
        public bool Authenticated { get; private set; }
        
        public int Karma { get; private set; }
        public double RankScore { get; private set; }
                
        public PlayerLevelComponent(int karma, double rankScore)
        {
            Karma = karma;
            RankScore = rankScore;
            Authenticated = true;
            markDirty();
        }

        /// <summary>
        /// Calls markDirty only when at least one of the three values differs from the stored one,
        /// so repeating identical values does not mark the component dirty.
        /// </summary>
        public void UpdateWith(int karma, double rankScore, bool authenticated)
        {
            bool newData = false;
            
            if (Karma != karma) 
            {
                Karma = karma;
                newData = true;
            }

            // RankScore uses exact double equality, so any tiny difference counts as new data.
            if (RankScore != rankScore)
            {
                RankScore = rankScore;
                newData = true;
            }

            if (Authenticated != authenticated)
            {
                Authenticated = authenticated;
                newData = true;
            }

            if (newData)
            {
                markDirty();
            }
        }
    }
}
