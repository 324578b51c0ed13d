/*
 * On each dirty update, shows the icon only when two conditions hold. The area's controlling house
 * must be something other than Neutral, and the area must hold a PowerToken child.
 */
using solnerex.core.match;
using iron.util;
using IronCanis.data;
using UnityEngine;

namespace iron.match.renderers.area
{
    public class PowerControlIconRenderer : VersionedSubscriber<EntityComponent>
    {
        [SerializeField]
        private GameObject icon;

        protected override void dirtyUpdate()
        {
            bool isHouseArea = model.GetControllingHouseForArea() != FamilyHouses.Neutral;
            bool isPowerTokenInPlay = model.GetChildByIronType(IronTypes.PowerToken) != null;
            icon.SetActive(isHouseArea && isPowerTokenInPlay);
        }
    }
}
