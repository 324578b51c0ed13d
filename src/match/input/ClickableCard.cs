using UnityEngine;
using UnityEngine.EventSystems;

namespace iron.match.input {
    /// <summary>
    /// Simple card object with a collider that fires an event when clicked
    /// </summary>
    public class ClickableCard : MonoBehaviour, IPointerClickHandler, ISelectableCard {
        /// <summary>
        /// Latched by a click and cleared by the first WasSelected call that sees it.
        /// </summary>
        private bool clicked;

        public GameObject CardObject {
            get {
                return gameObject;
            }
        }

        public void OnPointerClick(PointerEventData eventData) {
            clicked = true;
        }

        /// <summary>
        /// Returns true once per click, so polling it twice cannot select twice.
        /// </summary>
        public bool WasSelected() {
            if (clicked) {
                clicked = false;
                return true;
            }
            return false;
        }
    }
}
