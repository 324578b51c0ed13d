/*
 * Loads a card image from an asset bundle named after the card's house and shows it on the
 * CanvasRenderer and, when present, the UGUIMesh. cachedHouse holds the last house seen, so a
 * model reporting NoHouse keeps loading from the previous house's bundle.
 */
using iron.ui;
using IronCanis.data;
using IronCanis.data.attributes;
using UnityEngine;
using UnityEngine.UI;

namespace iron.match.renderers.cards
{
    public class HouseCardTexture : AssetBundleTexture
    {
        private FamilyHouses cachedHouse;

        protected override void modelChanged()
        {
            var houseAttr = model.GetAttribute(IronAttributes.House).Value;
            var imageAttr = model.GetAttribute(IronAttributes.Image);
            if (houseAttr == FamilyHouses.NoHouse)
            {
                houseAttr = cachedHouse;
            }

            // Nothing loads when there is no house or the image name is blank, so the earlier
            // texture stays. A house value named Foo yields the bundle b_foo_cards.
            if (houseAttr != null && !string.IsNullOrWhiteSpace(imageAttr.Value))
            {
                loadAsset($"b_{houseAttr.Value.ToString().ToLower()}_cards", imageAttr.Value);
            }
            // A null house is remembered as NoHouse.
            cachedHouse = houseAttr ?? FamilyHouses.NoHouse;
        }

        protected override void loadTexture(Texture texture)
        {
            GetComponent<CanvasRenderer>().SetTexture(texture);
            var mesh = GetComponent<UGUIMesh>();
            if (mesh != null)
            {
                mesh.SetTexture(texture);
            }
        }
    }
}
