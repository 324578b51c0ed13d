/*
 * A swappable scroll page that exposes its header localization key and its RectTransform size.
 */
using UnityEngine;

namespace iron.ui
{
	public class ScrollRectContent : MonoBehaviour
	{
        [SerializeField]
        string headerKey;
        public string HeaderKey => headerKey;

        public Vector2 SizeDelta => (transform as RectTransform).sizeDelta;
	}
}
