using UnityEngine;
using UnityEngine.EventSystems;

namespace iron.match.input {
	/// <summary>
	/// Add to a GameObject with a collider to forward click messages to a parent component
	/// NOTE: Does not forward IPointerDown events !
	/// </summary>
	public class ForwardClickEvents : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler {
        [SerializeField]
		private float minClickTime = 0.7f;

		[SerializeField]
		private bool useMinClickTime;

		private float pointerDownTime;

		/// <summary>
		/// With useMinClickTime on, presses held longer than minClickTime are not forwarded, which
		/// keeps long presses from counting as clicks.
		/// </summary>
		public void OnPointerClick(PointerEventData eventData) {
			if (useMinClickTime && (Time.unscaledTime - pointerDownTime) > minClickTime) {
				return;
			}

			// Searching starts at the parent, so this component's own handler is never called
			// again.
			var parentHandler = transform.parent.GetComponentInParent<IPointerClickHandler>();
			if (parentHandler != null) {
				parentHandler.OnPointerClick(eventData);
			} else {
				Debug.LogWarning($"{gameObject.name} has ForwardClickEvents, but no IPointerClickHandler found in parent!", this);
			}
		}

		public void OnPointerDown(PointerEventData eventData) {
			pointerDownTime = Time.unscaledTime;
		}

		public void OnPointerUp(PointerEventData eventData) {
			var parentHandler = transform.parent.GetComponentInParent<IPointerUpHandler>();
			// Pointer-up is forwarded without the time check, and silently skipped if no parent
			// handler exists.
			parentHandler?.OnPointerUp(eventData);
		}
	}
}
