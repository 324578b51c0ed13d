/*
 * Serializable house-to-sprite pairing. The static lookup searches the array in order and returns
 * the first matching sprite, or null when none matches, so earlier duplicates win.
 */
using IronCanis.data;
using UnityEngine;

namespace iron.match.renderers.player
{
    [System.Serializable]
    public class HouseSpritePair
    {
        public FamilyHouses House;
        public Sprite HouseSprite;

        public static Sprite GetHouseSprite(HouseSpritePair[] houseSprites, FamilyHouses house)
        {
            foreach (var pair in houseSprites)
            {
                if (pair.House == house)
                {
                    return pair.HouseSprite;
                }
            }

            return null;
        }
    }
}
