using System.Collections;
using UnityEngine;

namespace iron.animation
{
	[RequireComponent(typeof(Animator))]
	public class TriggeredBlockingAnimation : BlockingAnimation
	{
		public Animator Animator { get; private set; }
		[SerializeField] private string triggerName;
		[SerializeField] private bool debugLogWhileBlocking;

		public string TriggerName
		{
			get
			{
				return triggerName;
			}
		}

		private int parameterHash = -1;

		/// <summary>
		/// The hash is taken once from the serialized name. Changing triggerName after Awake has no
		/// effect.
		/// </summary>
		private void Awake()
		{
			parameterHash = Animator.StringToHash(triggerName);
			Animator = GetComponent<Animator>();
		}

		/// <summary>
		/// Sets this.Blocking to true, and the bool parameter specified to
		/// true to make the Animator transition to a state containing an
		/// animation.
		/// 
		/// To unblock this animation, the animation to be played should, at its
		/// start, use an AnimationEvent that calls UnblockAnimation.
		/// </summary>
		public void Trigger()
		{
			BlockAnimation();
			// This sets a bool, not an Animator trigger. The controller needs a bool parameter
			// with this name.
			Animator.SetBool(parameterHash, true);
		}

		/// <summary>
		/// Simply wraps Trigger with a yield instruction to be used for
		/// waiting for the blocking Animation to finish.
		/// </summary>
		public IEnumerator TriggerAndBlock()
		{
			Trigger();
			// The check runs once per frame. While the object stays enabled and nothing calls
			// UnblockAnimation, this loop keeps waiting.
			while (Blocking) {
				if (debugLogWhileBlocking) {
					Debug.Log($"{this} is blocking...", this);
				}

				yield return null;
			}
		}
	}
}
