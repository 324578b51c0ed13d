/*
 * Draws an arrow with one LineRenderer. Four points along the start-to-end segment, plus a width
 * curve keyed at the same fractions, give a thin shaft that widens sharply into a head and tapers
 * to a point at the end. Callers show or hide the arrow by toggling the renderer and pass
 * endpoints through UpdatePositions, which rebuilds the arrow only when an endpoint changes.
 * Editing the inspector values also rebuilds it.
 */
using UnityEngine;

namespace iron.match.ui
{
    [RequireComponent(typeof(LineRenderer))]
    public class ArrowRenderer : MonoBehaviour
    {
        [SerializeField] LineRenderer lineRenderer;
        [SerializeField] float bodySize = 0.2f, arrowWidth = 0.5f, arrowLength = 0.4f, startSize = 0.01f;
        
        readonly Vector3[] arrowPositions = new Vector3[4];
        Vector3 arrowStartPos, arrowEndPos;

        void OnValidate()
        {
            updateArrow();
        }

        public void ShowArrow()
        {
            lineRenderer.enabled = true;
        }

        public void HideArrow()
        {
            lineRenderer.enabled = false;
        }

        public void UpdatePositions(Vector3 startPos, Vector3 endPos)
        {
            if (arrowStartPos != startPos || arrowEndPos != endPos)
            {
                arrowStartPos = startPos;
                arrowEndPos = endPos;
                updateArrow();
            }
        }

        void updateArrow()
        {
            // The head's length as a fraction of the segment. With a distance of 2 and arrowLength
            // 0.4 this is 0.2, so the shaft runs to t 0.799 and the head fills t 0.8 to 1.
            var percentage = (arrowLength / Vector3.Distance(arrowStartPos, arrowEndPos));
            arrowPositions[0] = arrowStartPos;
            // Points 1 and 2 sit 0.001 apart, so the width jumps from bodySize to arrowWidth
            // almost at once and forms the base of the head.
            arrowPositions[1] = Vector3.Lerp(arrowStartPos, arrowEndPos, 0.999f - percentage);
            arrowPositions[2] = Vector3.Lerp(arrowStartPos, arrowEndPos, 1f - percentage);
            arrowPositions[3] = arrowEndPos;
            lineRenderer.SetPositions(arrowPositions);
            lineRenderer.widthCurve = new AnimationCurve(
                new Keyframe(0, startSize),
                new Keyframe(0.999f - percentage, bodySize),
                new Keyframe(1f - percentage, arrowWidth),
                new Keyframe(1, 0f));
        }
    }
}
