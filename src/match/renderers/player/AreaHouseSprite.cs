/*
 * Picks the house whose sprite marks an area and shows it. The first child whose type lies in the
 * Footman-to-Sloop range and carries a non-Neutral house wins. Failing that, the area's own House
 * attribute is used, then its HomeArea attribute, then Neutral.
 */
using solnerex.core.match;
using IronCanis.data;
using IronCanis.data.attributes;
using iron.util;
using UnityEngine;
using UnityEngine.UI;

namespace iron.match.renderers.player
{
    public class AreaHouseSprite : VersionedSubscriber<EntityComponent>
    {
        [SerializeField]
        private HouseSpritePair[] houseSprites;
        
        [SerializeField]
        private Image houseImage;

        protected override void dirtyUpdate()
        {
            FamilyHouses family = FamilyHouses.Neutral;
            foreach (EntityComponent child in this.model.Children)
            {
                // Units or Tokens
                var ironType = child.GetAttribute<IronTypes?>(IronAttributes.IronType).Value.GetValueOrDefault();
                // The range test relies on the declared order of IronTypes. A child without a type
                // gets the enum's default value and is tested like any other.
                if (ironType >= IronTypes.Footman
                    && ironType <= IronTypes.Sloop)
                {
                    family = child.GetAttribute<FamilyHouses?>(IronAttributes.House).Value ?? FamilyHouses.Neutral;
                }

                // A Neutral or missing house on a unit does not end the search. Only the first
                // non-Neutral house stops it.
                if (family != FamilyHouses.Neutral)
                {
                    break;
                }
            }

            if (family == FamilyHouses.Neutral)
            {
                // Fallback order: the area's House, then HomeArea, then Neutral.
                family = model.GetAttribute<FamilyHouses?>(IronAttributes.House).Value
                    ?? model.GetAttribute<FamilyHouses?>(IronAttributes.HomeArea).Value
                    ?? FamilyHouses.Neutral;
            }

            Sprite sprite = HouseSpritePair.GetHouseSprite(houseSprites, family);
            
            houseImage.sprite = sprite;
            // When no pair matches the house, the Image is disabled rather than left showing a
            // null sprite.
            houseImage.enabled = sprite != null;
        }
    }
}
