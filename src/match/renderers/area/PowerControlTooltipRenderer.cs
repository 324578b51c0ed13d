using Canis.attributes;
using Canis.utils.localization;
using solnerex.core;
using solnerex.core.match;
using iron.moz;
using iron.util;
using IronBase.data;
using IronCanis.data;
using UnityEngine;
using UnityEngine.UI;

namespace iron.match.renderers.area
{
    public class PowerControlTooltipRenderer : VersionedSubscriber<EntityComponent>
    {
        // The various language keys associated with this kind of tooltip
        private const string PowerControlTooltip = "tooltip.area.powerControl";
        private const string NoPowerControlTooltip = "tooltip.area.noPowerControl";
        private const string NeutralForceControlTooltip = "tooltip.area.neutralForceControl";
        
        
        [SerializeField]
        private TextMoz textMoz;
        private GraphicRaycaster raycaster;

        protected override void onEnable()
        {
            base.onEnable();
            // Sibling TMP_Text has no events when its alpha is 0, so we have to grab the raycaster from a parent
            raycaster = GetComponentInParent<GraphicRaycaster>();
        }

        protected override void dirtyUpdate()
        {
            // get the data before doing anything
            FamilyHouses house = model.GetControllingHouseForArea();

            bool isHouseArea = house != FamilyHouses.Neutral;
            textMoz.enabled = isHouseArea;
            // Turns off hits on the whole parent canvas, not only on this tooltip.
            raycaster.enabled = isHouseArea;
            
            if (isHouseArea)
            {
                // determine which language ID to show
                // handle the special case of a neutral force area
                if (house == FamilyHouses.Enrage)
                {
                    textMoz.SetTooltip(NeutralForceControlTooltip);
                    return;
                }
                
                // note: the player's initial house is (basically) friendly name (though they can change it)
                // while the player's FamilyHouse is their starting house name (which never changes)
                var playerComponent = Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities.GetPlayerByHouse(house);
                string playerName = (string)playerComponent.GetAttribute(TCAttributes.Name).Value;
                
                string identifier;
                if (this.model.GetChildByIronType(IronTypes.PowerToken) != null)
                {
                    identifier = PowerControlTooltip;
                }
                else
                {
                    identifier = NoPowerControlTooltip;
                }

                // The player name is passed as the argument to the localized string.
                string result = L.LT(identifier, playerName);
                textMoz.SetTooltip(result);
            }
        }
    }
}
