/*
 * On each dirty update, writes the cutscene description to the TMP_Text on this object. It prefers
 * DescriptionKey plus the mobile suffix in Mobile display mode, or on 4:3 touch devices. Otherwise
 * it uses the mouse suffix. If the suffixed key is missing, it falls back to the bare key.
 */
using Canis.utils.localization;
using gamelib.data;
using TMPro;
using UnityEngine;

namespace iron.match.renderers
{
    public class CutsceneDescriptionRenderer : VersionedSubscriber<CutsceneData>
    {
        [SerializeField] string mobileSuffix = ".mobile";
        [SerializeField] string mouseKeySuffix = "";

        override protected void dirtyUpdate()
        {
            var textSuffix = AsmodeeNet.Foundation.CoreApplication.Instance.Preferences.InterfaceDisplayMode == AsmodeeNet.Foundation.Preferences.DisplayMode.Mobile ||
                            (AsmodeeNet.Foundation.CoreApplication.Instance.Preferences.Is4By3 && Input.touchSupported) 
                             ? mobileSuffix : mouseKeySuffix;

            var key = this.model.DescriptionKey + textSuffix;

            GetComponent<TMP_Text>().text = L.Has(key) ? L.LT(key) : L.LT(this.model.DescriptionKey);
        }
    }
}
