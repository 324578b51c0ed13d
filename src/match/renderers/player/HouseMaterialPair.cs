/*
 * Serializable house-to-material pairing. The static lookup searches the array in order and
 * returns the first matching material, or null when no pair matches, so with duplicate houses the
 * earlier entry wins.
 */
using IronCanis.data;
using UnityEngine;

namespace iron.match.renderers.player
{
    [System.Serializable]
    public class HouseMaterialPair 
    {
        public FamilyHouses House;
        public Material HouseMaterial;

        public static Material GetHouseMaterial(HouseMaterialPair[] houseSprites, FamilyHouses house)
        {
            foreach (var pair in houseSprites)
            {
                if (pair.House == house)
                {
                    return pair.HouseMaterial;
                }
            }

            return null;
        }
    }
}
