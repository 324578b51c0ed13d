/*
 * Sets the TMP text's font size once at Start: smallSize for the Small display mode and normalSize
 * otherwise.
 */
using UnityEngine;

using TMPro;

namespace gamelib.ui
{
    public class DisplayModeAdjustmentTMPFontSize : DisplayModeAdjustment
    {
        [SerializeField] private TMP_Text text;

        [SerializeField] private float normalSize = 16f;
        [SerializeField] private float smallSize = 24f;

        protected override void adjustNormal()
        {
            text.fontSize = normalSize;
        }

        protected override void adjustSmall()
        {
            text.fontSize = smallSize;
        }
    }
}
