using UnityEngine;

namespace iron.animation
{
	/// <summary>
	/// Coroutines poll Blocking until it turns false. It starts true, so a waiter blocks until the
	/// animation clears it.
	/// </summary>
	public class BlockingAnimation : MonoBehaviour
	{
		public bool Blocking {
			get; set;
		} = true;

		/// <summary>
		/// Disabling the component or its GameObject releases any waiter that would otherwise keep
		/// polling an object that no longer animates.
		/// </summary>
		void OnDisable()
		{
			this.Blocking = false;
		}
		
		/// <summary>
		/// Sets the Blocking property to false to signal to whatever code is
		/// executing Trigger that the animation is complete.
		/// </summary>
		public void UnblockAnimation()
		{
			this.Blocking = false;
		}
		
		/// <summary>
		/// Sets the Blocking property to true to signal to whatever code is
		/// executing Trigger that the animation is running.
		/// </summary>
		public void BlockAnimation()
		{
			if (!gameObject.activeSelf) {
				Debug.LogWarning($"BlockAnimation called on an inactive GameObject");
			}

			this.Blocking = true;
		}
	}
}
