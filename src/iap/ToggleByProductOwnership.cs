/*
 * On enable, shows the target only if the flagged expansion is owned. The first flag wins when
 * both are set, and with neither set the target is left as it is.
 */
using UnityEngine;

namespace iron.iap {
    public class ToggleByProductOwnership : MonoBehaviour {

        [SerializeField]
        private GameObject targetObject;

        [SerializeField]
        private bool danceWithDragons;

        [SerializeField]
        private bool feastForCrows;

        private void OnEnable() {
            if(danceWithDragons) {
                targetObject.SetActive(IronProducts.OwnsDanceWithDragons());
            } else if(feastForCrows) {
                targetObject.SetActive(IronProducts.OwnsFeastForCrows());
            }
        }
    }
}
