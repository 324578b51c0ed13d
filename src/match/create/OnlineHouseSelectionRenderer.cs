/*
 * On each change to the game players data, if the game has house selection enabled, passes the
 * consumed houses, total spots and expansion flags to OnlineHouseSelection; otherwise leaves it
 * alone.
 */
using iron.asmodee;
using iron.data;
using UnityEngine;

namespace iron.match.create
{
    public class OnlineHouseSelectionRenderer : VersionedSubscriber<GamePlayersComponent>
    {
        [SerializeField]
        OnlineHouseSelection onlineHouseSelection = null;

        protected override void dirtyUpdate()
        {
            var gameDetails = model.GetOne<GameDetailsComponent>();
            if (gameDetails.IsHouseSelectionEnabled)
            {
                onlineHouseSelection.UpdateAvailableHouses(model.GetConsumedHouses(), model.TotalSpots, gameDetails.FeastForCrowsEnabled, gameDetails.DanceWithDragonsEnabled);
            }
        }
    }
}
