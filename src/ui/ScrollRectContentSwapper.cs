/*
 * Shows one content page at a time in a scroll view. Swapping hides the previous page, shows the
 * new one and sets the header's localization key. Once layout has given the page a size, it copies
 * that size into the scroll content and scrolls to the top.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using localization;

namespace iron.ui
{
    [RequireComponent(typeof(ScrollRect))]
	public class ScrollRectContentSwapper : MonoBehaviour
	{
        [SerializeField]
        TMPLocalizer header;

        [SerializeField]
        ScrollRectContent defaultContent;

        ScrollRect scrollRect;
        ScrollRectContent currentContent = null;

        void Awake()
        {
            scrollRect = GetComponent<ScrollRect>();
            if (defaultContent != null) { SwapContent(defaultContent); }
        }

        void OnDisable()
        {
            StopAllCoroutines();
        }

        public void SwapContent(ScrollRectContent pContent)
        {
            if (currentContent != null)
            {
                currentContent.gameObject.SetActive(false);
            }

            currentContent = pContent;
            currentContent.gameObject.SetActive(true);
            header.LocKey = currentContent.HeaderKey;
            // The size is read in a coroutine because a newly activated page can report zero size
            // until layout runs.
            StartCoroutine(getSizeDelta());
        }

        IEnumerator getSizeDelta()
        {
            while (currentContent.SizeDelta == Vector2.zero)
            {
                yield return null;
            }

            //additional frame wait so things resize before updating the size delta
            yield return null;

            scrollRect.content.sizeDelta = currentContent.SizeDelta;
            // The normalized position (0, 1) is the left edge and the top.
            scrollRect.normalizedPosition = new Vector2(0, 1);
        }
	}
}
