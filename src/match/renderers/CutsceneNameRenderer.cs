/*
 * Writes the localized cutscene name from NameKey into this object's TMP_Text on each dirty
 * update.
 */
using Canis.utils.localization;
using gamelib.data;
using TMPro;
using UnityEngine;

namespace iron.match.renderers
{
    public class CutsceneNameRenderer : VersionedSubscriber<CutsceneData>
    {
        override protected void dirtyUpdate()
        {
            GetComponent<TMP_Text>().text = L.LT(this.model.NameKey);
        }
    }
}
