/*
 * Shows one unit-type badge for an area: the sprite configured for unitType, plus how many
 * matching children share the house of the first such child. The whole GameObject is hidden when
 * no child has that type, and the number is hidden for Garrison and Neutral badges.
 */
using Canis;
using IronCanis.data;
using IronCanis.data.attributes;
using iron.match.renderers.combat;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace iron.match.renderers.strategicview
{
    public class StrategicViewAreaMozUnitRenderer : VersionedSubscriber<solnerex.core.match.EntityComponent>
    {
        [SerializeField]
        private IronTypes unitType;
        [SerializeField]
        private IronTypeSpritePair[] spritePairs;
        [SerializeField]
        private Image image;
        [SerializeField]
        private TMP_Text count;

        protected override void dirtyUpdate()
        {
            // The sprite is set before the child check, so it is assigned even when the badge ends
            // up hidden.
            image.sprite = IronTypeSpritePair.GetTypeSprite(spritePairs,unitType);
            var matchingChildren = model.Children.Where(e => e.GetAttribute(IronAttributes.IronType).Value.Value == unitType).ToArray();
            if (matchingChildren != null && matchingChildren.Length > 0)
            {
                var owningHouse = matchingChildren[0].GetAttribute(IronAttributes.House).Value;
                // Only the first matching child's house is counted; e.g. two units of house A
                // listed first and one of house B show 2.
                var unitsByHouse = matchingChildren.Where(a => a.GetAttribute(IronAttributes.House).Value == owningHouse).ToArray();
                gameObject.SetActive(unitsByHouse != null && unitsByHouse.Length > 0);

                //Don't show number for garrison or neutral because its always just one
                count.gameObject.SetActive(unitType != IronTypes.Garrison && unitType != IronTypes.Neutral);
                count.text = unitsByHouse.Length.ToString();
            }
            else
            {
                gameObject.SetActive(false);
                return;
            }
        }
    }
}
