/*
 * On each dirty update, sets the image sprite to the one paired with the PlayerSlotData's House.
 * The image stays enabled even when no pair matches and the sprite becomes null. HouseImage
 * exposes the image to other code.
 */
using solnerex.core.match;
using GoogleFu.data;
using iron.match.create.components;
using IronCanis.data;
using UnityEngine;
using UnityEngine.UI;

namespace iron.match.renderers.player
{
    public class CreateGameHouseUISprite : VersionedSubscriber<PlayerSlotData>
    {
        [SerializeField]
        private HouseSpritePair[] houseSprites;
        
        [SerializeField]
        private Image houseImage;
        
        public Image HouseImage => houseImage;

        protected override void dirtyUpdate()
        {
            houseImage.sprite = HouseSpritePair.GetHouseSprite(houseSprites, model.House);
        }
    }
}
