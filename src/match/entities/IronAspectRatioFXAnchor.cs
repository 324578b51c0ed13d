/*
 * FX anchor that stays enabled only when the device's 4:3 preference equals require4By3.
 */
using UnityEngine;

namespace iron.match.entities
{
    public class IronAspectRatioFXAnchor : IronFXAnchor
    {
        [SerializeField] private bool require4By3;

        protected override bool isValidAnchor()
        {
            bool is4By3 = AsmodeeNet.Foundation.CoreApplication.Instance.Preferences.Is4By3;
            return require4By3 == is4By3;
        }
    }
}
