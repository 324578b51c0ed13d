/*
 * Shows a GameObject while the hover effect is active and hides it when the effect ends.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace iron.moz
{
	public class ActivateMoz : BaseMoz
	{
		[SerializeField] private GameObject activeObject;

		protected override void initMoz(PointerEventData eventData)
		{
			activeObject.SetActive(true);
		}

		protected override void updateMoz()
		{
		}

		protected override void endMoz(PointerEventData eventData)
		{
			activeObject.SetActive(false);
		}
	}
}
