    /*
     * Fades a CanvasGroup by how far the ScrollRect's content edge reaches past the scroll view's
     * own edge, and does so every frame. Awake caches the ScrollRect and RectTransform on the same
     * object. Update compares their world corners along one axis and writes the resulting alpha to
     * toFade.
     */
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    namespace iron.ui
    {
        [HelpURL("http://wiki.studio.example/display/studiotech/Rendering+Collections+of+Items")]
        [RequireComponent(typeof(ScrollRect))]
        public class FadeWithScroll : MonoBehaviour
        {
            [SerializeField]
            private AxisXY axis = AxisXY.Y;
            /// <summary>
            /// When true, the right or top edges are compared and the content must extend beyond
            /// them; when false, the left or bottom edges are compared and the content must extend
            /// below or left of them.
            /// </summary>
            [SerializeField]
            private bool enabledWhenGreater = true;
            [SerializeField]
            private float fadeOverDistance = 1f;
            [SerializeField]
            private CanvasGroup toFade;

            /// <summary>
            /// Buffers reused every frame so Update allocates nothing.
            /// </summary>
            private readonly Vector3[] scrollCorners = new Vector3[4];
            private readonly Vector3[] contentCorners = new Vector3[4];

            private ScrollRect scroll;
            private RectTransform rectTransform;

            void Awake()
            {
                scroll = GetComponent<ScrollRect>();
                rectTransform = GetComponent<RectTransform>();
            }

            void Update()
            {
                scroll.content.GetWorldCorners(contentCorners);
                rectTransform.GetWorldCorners(scrollCorners);

                float dist;
                float alpha = 0f;
                // GetWorldCorners fills corners clockwise from bottom-left, so X uses index 2 or 0
                // (right or left edge) and Y uses index 1 or 0 (top or bottom edge); any other
                // axis value throws.
                switch (axis)
                {
                    case AxisXY.X:
                        dist = (enabledWhenGreater ? contentCorners[2] : contentCorners[0]).x - (enabledWhenGreater ? scrollCorners[2] : scrollCorners[0]).x;
                        break;
                    case AxisXY.Y:
                        dist = (enabledWhenGreater ? contentCorners[1] : contentCorners[0]).y - (enabledWhenGreater ? scrollCorners[1] : scrollCorners[0]).y;
                        break;
                    default:
                        throw new NotImplementedException();
                }

                // With fadeOverDistance 1 and the content top 3 units above the view top, dist
                // becomes 4 and alpha 1 - 1/4 = 0.75. Equal edges give dist 1 and alpha 0, and a
                // dist of exactly 0 divides to infinity and clamps to 0.
                dist += (enabledWhenGreater ? fadeOverDistance : -fadeOverDistance);
                if (enabledWhenGreater && dist >= 0f)
                {
                    alpha = Mathf.Clamp01(1f - fadeOverDistance / Mathf.Abs(dist));
                }
                else if (!enabledWhenGreater && dist <= 0f)
                {
                    alpha = Mathf.Clamp01(1f - fadeOverDistance / Mathf.Abs(dist));
                }

                toFade.alpha = alpha;
            }
        }
    }
