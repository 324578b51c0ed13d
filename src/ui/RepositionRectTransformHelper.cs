/*
 * When Reposition is called, places one RectTransform at another's anchored position plus a fixed
 * offset; for example, (100, 50) plus (0, -20) gives (100, 30).
 */
using UnityEngine;

namespace iron.ui
{
	public class RepositionRectTransformHelper : MonoBehaviour
	{
		[SerializeField]
		private Vector2 relativeOffset = Vector2.zero;

		[SerializeField]
		private RectTransform repositionTransform;

		[SerializeField]
		private RectTransform relativeToTransform;

		public void Reposition()
		{
			repositionTransform.anchoredPosition = relativeToTransform.anchoredPosition + relativeOffset;
		}
	}
}
