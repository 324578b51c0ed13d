/*
 * Shows a slot's remove button only when the slot is filled and neither expansion is on, reading
 * the expansion flags from the CreateMatchDataComponent in the slot's data.
 */
using iron.match.components;
using iron.match.create.components;
using UnityEngine;

namespace iron.match.create
{
    public class RemoveSlotRenderer : VersionedSubscriber<PlayerSlotData>
    {
        [SerializeField] private GameObject removeSlotButton = null;

        protected override void dirtyUpdate()
        {
            var matchDataComponent = model.GetOne<CreateMatchDataComponent>();
            removeSlotButton.SetActive(!model.Empty && !matchDataComponent.DanceWithDragonsOn && !matchDataComponent.FeastForCrowsOn);
        }
    }
}
