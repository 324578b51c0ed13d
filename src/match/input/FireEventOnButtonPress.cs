using UnityEngine;
using UnityEngine.Events;

namespace iron.match.input {
    /// <summary>
    /// Fire a unity event on a key press
    /// </summary>
    public class FireEventOnButtonPress : MonoBehaviour {
        [SerializeField]
        private UnityEvent onPress;

        [SerializeField]
        private KeyCode keyCode;

        private void Update() {
            // Fires once per key press, not while the key is held.
            if (Input.GetKeyDown(keyCode)) {
                onPress.Invoke();
            }
        }
    }
}
