/*
 * Each time the model changes, sets the image sprite to the one paired with the model's House,
 * treating a null House as Neutral. When no pair matches, the sprite becomes null while the Image
 * stays enabled. HouseImage exposes the image to other code.
 */
using solnerex.core.match;
using IronCanis.data;
using IronCanis.data.attributes;
using UnityEngine;
using UnityEngine.UI;

namespace iron.match.renderers.player
{
    public class HouseUISprite : Subscriber<EntityComponent>
    {
        [SerializeField]
        private HouseSpritePair[] houseSprites;
        
        [SerializeField]
        private Image houseImage;

        public Image HouseImage => houseImage;

        protected override void modelChanged()
        {
            base.modelChanged();
            FamilyHouses? family = model.GetAttribute(IronAttributes.House).Value;
            houseImage.sprite = HouseSpritePair.GetHouseSprite(houseSprites, family ?? FamilyHouses.Neutral);
        }
    }
}
