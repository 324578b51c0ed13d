/*
 * Button handler that opens the shared house card preview for its HouseInfoDataComponent model.
 * dirtyUpdate is empty because the button renders nothing from the model.
 */
using solnerex.core;
using iron.match.create.components;
using UnityEngine;

namespace iron.match.create
{
    public class HouseCardPreviewButton : VersionedSubscriber<HouseInfoDataComponent>
    {
        protected override void dirtyUpdate()
        {
        }

        public void Event_OpenHouseCardsPreview()
        {
            var renderer = Finder.FindOrThrow<HouseCardPreviewRenderer>();
            renderer.OpenHouseCardPreview(model);
        }
    }
}
