/*
 * Holds the inspector-assigned house sprite pairs that renderers pass to
 * HouseSpritePair.GetHouseSprite.
 */
using iron.match.renderers.player;
using UnityEngine;

namespace iron.asmodee
{
    public class PlayerHouseIconPairs : MonoBehaviour
    {
        [SerializeField] private HouseSpritePair[] spritePairs;

        public HouseSpritePair[] SpritePairs => spritePairs;
    }
}
