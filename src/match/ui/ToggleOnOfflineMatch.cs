/*
 * In Awake, sets either this object's active state or its Selectable's interactable flag to the
 * serialized enabled value. This happens when the match is offline, or, with onlyTutorial set,
 * when the match is a tutorial. With onlyTutorial set in a non-tutorial match, the object is
 * deactivated instead. When no IronBaseMatch is found, nothing changes.
 */
using solnerex.core;
using iron.client.network;
using iron.match.network.messages;
using UnityEngine;
using UnityEngine.UI;

namespace iron.match.ui {
    public class ToggleOnOfflineMatch : MonoBehaviour {
        [SerializeField] private bool enabled;
        [SerializeField] private bool onlyTutorial;
        [SerializeField] private bool useInteractable;
        
        private void Awake() {
            if (Finder.TryFind(out IronBaseMatch match)) {
                if (onlyTutorial) {
                    if (match.IsTutorial) {
                        doToggle();
                    } else {
                        gameObject.SetActive(false);
                    }
                } else {
                    // Without onlyTutorial, an online match leaves the object exactly as it was
                    // authored.
                    if (!match.IsOnline) {
                        doToggle();
                    }
                }
            }
        }

        private void doToggle() {
            if (useInteractable) {
                var selectable = gameObject.GetComponent<Selectable>();
                // With useInteractable set and no Selectable on the object, nothing changes and no
                // error is logged.
                if (selectable != null) {
                    selectable.interactable = enabled;
                }
            }
            else {
                gameObject.SetActive(enabled);
            }
        }
    }
}
