/*
 * On each model change, passes the invite's used houses, spot count and expansion flags to the
 * house selection widget. This happens only while house selection is enabled.
 */
using iron.match.create;
using UnityEngine;

namespace iron.asmodee.friends {
	public class FriendMatchHouseSelectionRenderer : VersionedSubscriber<FriendMatchInviteDataComponent> {
		[SerializeField]
		private OnlineHouseSelection onlineHouseSelection;
		
		protected override void dirtyUpdate() {
			if(this.model.IsHouseSelectionEnabled) {
				onlineHouseSelection.UpdateAvailableHouses(this.model.ConsumedHouses, this.model.TotalSpots, this.model.FeastForCrowsEnabled, this.model.DanceWithDragonsEnabled);
			}
		}
	}
}
