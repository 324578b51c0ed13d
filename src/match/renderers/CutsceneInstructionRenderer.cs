/*
 * Writes the localized cutscene instructions to this object's TMP_Text on each dirty update.
 */
using Canis.utils.localization;
using gamelib.data;
using TMPro;
using UnityEngine;

namespace iron.match.renderers
{
    public class CutsceneInstructionRenderer : VersionedSubscriber<CutsceneData>
    {
        [SerializeField] string mobileSuffix = ".mobile";
        [SerializeField] string mouseKeySuffix = "";

        override protected void dirtyUpdate()
        {
            // Unlike the description renderer, only Mobile display mode picks the mobile suffix.
            // 4:3 touch devices use the mouse suffix.
            var textSuffix = AsmodeeNet.Foundation.CoreApplication.Instance.Preferences.InterfaceDisplayMode == AsmodeeNet.Foundation.Preferences.DisplayMode.Mobile ? mobileSuffix : mouseKeySuffix;

            var key = this.model.InstructionsKey + textSuffix;

            // Falls back to the bare InstructionsKey when no suffixed translation exists.
            if(L.Has(key))
            {
                GetComponent<TMP_Text>().text = L.LT(key);
            }
            else
            {
                GetComponent<TMP_Text>().text = L.LT(this.model.InstructionsKey);
            }            
        }
    }
}
