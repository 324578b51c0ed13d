/*
 * Logs the five pointer events that Unity's EventSystem delivers to this object: down, up, click,
 * enter and exit. Each log line carries the GameObject name, the event name and the
 * PointerEventData.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace iron.input
{
    public class DebugEvents :
        MonoBehaviour,
        IPointerDownHandler,
        IPointerUpHandler,
        IPointerClickHandler,
        IPointerEnterHandler,
        IPointerExitHandler
    {
        public void OnPointerDown(PointerEventData eventData) => log("DebugEvents.OnPointerDown", eventData);
        public void OnPointerUp(PointerEventData eventData) => log("DebugEvents.OnPointerUp", eventData);
        public void OnPointerClick(PointerEventData eventData) => log("DebugEvents.OnPointerClick", eventData);
        public void OnPointerEnter(PointerEventData eventData) => log("DebugEvents.OnPointerEnter", eventData);
        public void OnPointerExit(PointerEventData eventData) => log("DebugEvents.OnPointerExit", eventData);

        /// <summary>
        /// The GameObject name tells which object got the event when several objects carry this
        /// component.
        /// </summary>
        private void log(string eventName, PointerEventData eventData) => Debug.Log($"{gameObject.name}: {eventName}: {eventData}");
    }
}
