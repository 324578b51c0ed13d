// Stand-in for the Unity engine (UnityEngine.UI): ScrollRect, a scroll position held between 0 and 1 (no layout runs).
using System;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        [SerializeField]
        private RectTransform contentField;

        [SerializeField]
        private Vector2 normalizedPositionField = new Vector2(0f, 1f);

        public ScrollRectEvent onValueChanged = new ScrollRectEvent();

        public RectTransform content
        {
            get => contentField;
            set => contentField = value;
        }

        /// <summary>
        /// A plain stored value here; in Unity, inertia changes velocity each frame.
        /// </summary>
        public Vector2 velocity { get; set; }

        /// <summary>
        /// Only stored here; Unity keeps an assigned scrollbar's value in step with the scroll
        /// position.
        /// </summary>
        public Scrollbar verticalScrollbar { get; set; }

        public Scrollbar horizontalScrollbar { get; set; }

        public Vector2 normalizedPosition
        {
            get => normalizedPositionField;
            set
            {
                var clamped = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y));
                if (clamped != normalizedPositionField)
                {
                    normalizedPositionField = clamped;
                    onValueChanged.Invoke(clamped);
                }
            }
        }

        public float horizontalNormalizedPosition
        {
            get => normalizedPositionField.x;
            set => normalizedPosition = new Vector2(value, normalizedPositionField.y);
        }

        public float verticalNormalizedPosition
        {
            get => normalizedPositionField.y;
            set => normalizedPosition = new Vector2(normalizedPositionField.x, value);
        }
    }
}
