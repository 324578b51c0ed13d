/*
 * Shows the winning house's crest by looking up the model's Winner house in the serialized house
 * sprite pairs on each dirtyUpdate.
 */
using iron.match.components;
using IronCanis.data;
using iron.match.renderers.player;
using UnityEngine;
using UnityEngine.UI;

namespace iron.match.renderers.endgame
{
    public class WinnerHouseImageRenderer : VersionedSubscriber<EndGameDataComponent>
    {
        [SerializeField] 
        private HouseSpritePair[] houseSprites = null;
        [SerializeField] 
        private Image houseImage = null;

        protected override void dirtyUpdate()
        {
            FamilyHouses winnerHouse = model.Winner.house;
            houseImage.sprite = HouseSpritePair.GetHouseSprite(houseSprites, winnerHouse);
        }
    }
}
