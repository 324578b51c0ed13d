/*
 * Loads a card image from the bundle named after the card's house and puts the texture on a
 * RawImage. Unlike HouseCardTexture it keeps no earlier house.
 */
using iron.ui;
using IronCanis.data;
using IronCanis.data.attributes;
using UnityEngine;
using UnityEngine.UI;

namespace iron.match.renderers.cards
{
    public class HouseCardTexture2D : AssetBundleTexture
    {
        protected override void modelChanged()
        {
            var houseAttr = model.GetAttribute(IronAttributes.House).Value;
            var imageAttr = model.GetAttribute(IronAttributes.Image);

            // A NoHouse value is not skipped here and builds the bundle name b_nohouse_cards.
            if (houseAttr != null && !string.IsNullOrWhiteSpace(imageAttr.Value))
            {
                loadAsset($"b_{houseAttr.Value.ToString().ToLower()}_cards", imageAttr.Value);
            }
        }

        protected override void loadTexture(Texture texture)
        {
            GetComponent<RawImage>().texture = texture;
        }
    }
}
