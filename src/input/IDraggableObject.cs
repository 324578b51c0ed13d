using UnityEngine;
using UnityEngine.EventSystems;

namespace iron.input
{
    /// <summary>
    /// StartDrag is called once, and returning false cancels the drag. UpdateDrag then runs each
    /// frame of the drag, and StopDrag runs once when it ends.
    /// </summary>
    public interface IDraggableObject
    {
        /// <summary>
        /// Called when an object is starting to be dragged. Dragging will not
        /// start if the return value is false.
        /// </summary>
        /// <param name="camera"></param>
        /// <param name="eventData"></param>
        /// <returns></returns>
        bool StartDrag(Camera camera, PointerEventData eventData);

        /// <summary>
        /// Called each frame the object is being dragged.
        /// </summary>
        /// <param name="eventData"></param>
        void UpdateDrag(PointerEventData eventData);

        /// <summary>
        /// Called once the dragging has ended.
        /// </summary>
        /// <param name="eventData"></param>
        void StopDrag(PointerEventData eventData);
    }
}
