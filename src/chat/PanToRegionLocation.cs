/*
 * Pans the camera to the region named in the bound log message's data. A log without a region does
 * nothing, and a missing camera controller or match throws.
 */
using solnerex.core;
using iron.camera;
using iron.chat.components;
using iron.match;
using Canis.utils.ids;

namespace iron.chat
{
    public sealed class PanToRegionLocation : Subscriber<LogMessageDataComponent>
    {
        public void Event_DoPan()
        {
            var regionID = model.Region;
            if (regionID != EntityID.Empty)
            {
                var cameraController = Finder.FindOrThrow<CameraControlProvider>();
                var ironMatch = Finder.FindOrThrow<IronBaseMatch>();
                var regionPoint = ironMatch.MatchData.AnimationEntities.GetEntityTransform(regionID);
                cameraController.PanToLocation(regionPoint.position, false);
            }
        }
    }
}
