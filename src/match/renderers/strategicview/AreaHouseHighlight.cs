/*
 * Tints an area's image by who holds the area. A locked area gets the locked colour. Otherwise the
 * colour comes from the house of the first qualifying child token, then the area's own House
 * attribute, then its HomeArea attribute. That house is looked up in a serialized house-to-colour
 * table. HouseColorPair is the table's entry type, and its static lookup returns null when no
 * entry matches, which maps to the unowned colour.
 */
using Canis;
using IronCanis.data;
using IronCanis.data.attributes;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace iron.match.renderers.strategicview
{
    public class AreaHouseHighlight : VersionedSubscriber<solnerex.core.match.EntityComponent>
    {
        [SerializeField]
        private HouseColorPair[] houseColors;
        [SerializeField]
        private Color unownedColor = Color.gray;
        [SerializeField]
        private Color lockedColor;
        [SerializeField]
        private Image areaImage;

        protected override void dirtyUpdate()
        {
            // A locked area shows only the locked colour, and no ownership is worked out for it.
            if (model.GetAttribute(IronAttributes.LockedArea).Value == true)
            {
                areaImage.color = lockedColor;
                return;
            }

            var family = FamilyHouses.None;
            foreach (var child in model.Children)
            {
                IronTypes type = child.GetAttribute(IronAttributes.IronType).Value ?? IronTypes.None;
                // The range test relies on the declared order of IronTypes: any child typed
                // between Keeps and Wildlings counts as a house-owned token, and other children
                // are skipped.
                if(type >= IronTypes.Keeps && type <= IronTypes.Wildlings)
                {
                    family = child.GetAttribute(IronAttributes.House).Value ?? FamilyHouses.None;
                }

                // The first child that yields a house other than None wins, so later children are
                // never read.
                if(family != FamilyHouses.None)
                {
                    break;
                }
            }

            if (family == FamilyHouses.None)
            {
                // With no owning token the area's House attribute is used, then HomeArea. None
                // still reaches the lookup and gives the unowned colour unless the table has an
                // entry for None.
                family = model.GetAttribute(IronAttributes.House).Value ?? model.GetAttribute(IronAttributes.HomeArea).Value ?? FamilyHouses.None;
            }

            var color = HouseColorPair.GetHouseColor(houseColors, family);
            if (color != null)
            {
                areaImage.color = color.Value;
            }
            else
            {
                areaImage.color = unownedColor;
            }
        }
    }

    [Serializable]
    public class HouseColorPair
    {
        public FamilyHouses House;
        public Color HouseColor = Color.white;

        public static Color? GetHouseColor(HouseColorPair[] houseColors, FamilyHouses house)
        {
            // Linear scan of the inspector table; if a house appears twice, the first entry's
            // colour is returned.
            foreach (var pair in houseColors)
            {
                if (pair.House == house)
                {
                    return pair.HouseColor;
                }
            }
            return null;
        }
    }
}
