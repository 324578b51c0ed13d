/*
 * Sets this object's TMP_Text to the localized form of the slot's Name whenever the slot data
 * changes.
 */
using Canis.utils.localization;
using iron.match.create.components;
using TMPro;

namespace iron.match.create
{
    public class PlayerSlotNameRenderer : VersionedSubscriber<PlayerSlotData>
    {
        protected override void dirtyUpdate()
        {
            GetComponent<TMP_Text>().text = L.LT(model.Name);
        }
    }
}
