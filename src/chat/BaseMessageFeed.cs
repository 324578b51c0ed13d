/*
 * Base for scrollable message lists. Subclasses render messages through PopulateMessage and
 * Refresh, and the feed jumps to its bottom each time it is enabled.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace iron.chat
{
    [RequireComponent(typeof(ScrollRect))]
    public abstract class BaseMessageFeed : MonoBehaviour
    {
        [SerializeField] protected Transform contentRoot;

        private ScrollRect scrollRect;

        public abstract void PopulateMessage(object message);


        protected virtual void OnEnable() { scrollToBottom(); }
        protected virtual void OnDisable() { }

        protected void scrollToBottom()
        {
            // Unity cannot start a coroutine on an inactive object, hence the check.
            if (gameObject.activeSelf) { StartCoroutine(delayedScroll()); }
        }

        private IEnumerator delayedScroll()
        {
            // wait for UI to refresh before pushing down, otherwise it doesn't work
            yield return null;
            scrollRect = scrollRect ?? GetComponent<ScrollRect>();
            // On a vertical ScrollRect, 0 is the bottom.
            scrollRect.verticalNormalizedPosition = 0;
        }

        public virtual void Refresh() { /* DERIVED */ }
    }
}
