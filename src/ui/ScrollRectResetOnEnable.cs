using UnityEngine;
using UnityEngine.UI;

namespace iron.ui
{
	// Best used in conjunction with a toggle that represents the contents of the ScrollList,
	// this way it can reset the scroll view when it's enabled or disabled
	[RequireComponent(typeof(ScrollRect))]
	public class ScrollRectResetOnEnable : MonoBehaviour
	{
		/// <summary>
		/// 1 is the top of a vertical scrollbar.
		/// </summary>
		[SerializeField] private float verticalResetValue = 1.0f;
		[SerializeField] private bool vertical;

		[SerializeField] private float horizontalResetValue;
		[SerializeField] private bool horizontal;

		private ScrollRect scrollRect;

		void Awake()
		{
			scrollRect = GetComponent<ScrollRect>();
		}

		void OnEnable()
		{
			if (vertical)
			{
				// Needs a scrollbar assigned to the ScrollRect when this axis is enabled.
				scrollRect.verticalScrollbar.value = verticalResetValue;
			}

			if (horizontal)
			{
				scrollRect.horizontalScrollbar.value = horizontalResetValue;
			}
		}
	}
}
