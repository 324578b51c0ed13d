    /*
     * Forwards each pointer click received on this object to the serialized onClickThrough
     * UnityEvent, passing listeners no click data.
     */
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    namespace iron.ui
    {
        public class FireEventOnClick : MonoBehaviour, IPointerClickHandler
        {
            [SerializeField]
            private UnityEvent onClickThrough;

            public void OnPointerClick(PointerEventData eventData)
            {
                onClickThrough.Invoke();
            }
        }
    }
