/*
 * Base for components that adapt once, in Start, to the interface display mode. adjustSmall runs
 * for DisplayMode.Small and adjustNormal for any other mode.
 */
using AsmodeeNet.Foundation;
using AsmodeeNet.Foundation.Preferences;

using UnityEngine;

namespace gamelib.ui
{
    public abstract class DisplayModeAdjustment : MonoBehaviour
    {
        private void Start()
        {
            if (CoreApplication.Instance.Preferences.InterfaceDisplayMode == DisplayMode.Small) adjustSmall();
            else adjustNormal();
        }

        protected abstract void adjustSmall();
        protected abstract void adjustNormal();
    }
}
