using UnityEngine;

namespace iron.animation
{
	/// <summary>
	/// Sets a named parameter of its animator from a UI event.
	/// </summary>
	public class SetAnyAnimParam : MonoBehaviour
	{
		[SerializeField] private Animator animator;

		public void Event_SetBoolTrue(string parameter)
		{
			animator.SetBool(parameter, true);
		}
	}
}
