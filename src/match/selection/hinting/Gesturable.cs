using UnityEngine;

namespace iron.match.selection.hinting {
	public class Gesturable : MonoBehaviour, IGesturable {
		[SerializeField]
		GestureKey key;

		public GestureKey Key => this.key;

		[SerializeField]
		Transform gestureRoot;

		public Transform GestureRoot => gestureRoot;

		[SerializeField]
		Transform gesturePrefab;

		Transform gestureInstance;

		[SerializeField]
		Animator anim;

		[SerializeField]
		string animKey;

		int animHash;

		GestureHintManager manager;

		void Start() {
			this.manager = solnerex.core.Finder.FindOrThrow<GestureHintManager>();

			// With no root and no animator, the hint falls back to this object's own transform.
			if (gestureRoot == null && anim == null) {
				gestureRoot = transform;
			}

			if (key != GestureKey.None) {
				manager.RegisterGesture(key, this);
			}

			if (anim != null) {
				animHash = Animator.StringToHash(animKey);
			}
		}

		public void DisplayGesture(Vector2 offset = default) {
			// The same fallback as in Start, for a hint shown from OnEnable, which runs before Start.
			if (gestureRoot == null && anim == null) {
				gestureRoot = transform;
			}
			if (gestureRoot != null && gesturePrefab != null) {
				// Each call replaces any earlier instance, so only one is tracked for
				// ClearGesture. The manager's Contains checks prevent repeat calls.
				if (gestureInstance != null) {
					Destroy(gestureInstance.gameObject);
				}
				gestureInstance = Instantiate(gesturePrefab, gestureRoot);
				gestureInstance.localPosition = new Vector3(gestureInstance.localPosition.x + offset.x,
					gestureInstance.localPosition.y + offset.y, gestureInstance.localPosition.z);
			}
			if (anim != null) {
				anim.SetBool(animKey, true);
			}
		}

		public void ClearGesture() {
			if (gestureRoot != null && gestureInstance != null) {
				Destroy(gestureInstance.gameObject);
			}

			if (anim != null) {
				// Uses the hash computed in Start, whereas DisplayGesture sets the same bool by
				// name.
				anim.SetBool(animHash, false);
			}
		}
	}
}
