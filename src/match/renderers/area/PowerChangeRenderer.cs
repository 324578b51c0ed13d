/*
 * Writes a fixed "+1" or "-1" into a TextMeshPro label, one public method for each direction. The
 * label keeps that text until the other method is called.
 */
using TMPro;
using UnityEngine;

namespace iron.match.renderers.area
{
    public class PowerChangeRenderer : MonoBehaviour
    {
        [SerializeField]
        private TMP_Text powerText;

        public void PowerIncreased()
        {
            powerText.text = "+1";
        }

        public void PowerDecreased()
        {
            powerText.text = "-1";
        }
    }
}
