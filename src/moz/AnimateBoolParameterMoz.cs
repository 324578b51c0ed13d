/*
 * Sets a named animator bool to true while the hover effect is active and back to false when it
 * ends.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace iron.moz
{
	public class AnimateBoolParameterMoz : BaseMoz
	{
		[SerializeField] private Animator anim;
		[SerializeField] private string boolName;

		private int animParamHash;

		private void Start()
		{
			// The name is hashed once in Start, so later SetBool calls use the integer id.
			animParamHash = Animator.StringToHash(boolName);
		}

		protected override void initMoz(PointerEventData eventData)
		{
			anim.SetBool(animParamHash, true);
		}

		protected override void updateMoz()
		{
		}

		protected override void endMoz(PointerEventData eventData)
		{
			anim.SetBool(animParamHash, false);
		}
	}
}
