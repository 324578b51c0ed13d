// Stand-in for the Unity engine (UnityEngine.UI): Button, whose click raises onClick when it is interactable.
using System;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// Only pointer clicks raise onClick here; Unity's Button also clicks on a submit event.
    /// </summary>
    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField]
        private ButtonClickedEvent onClickField = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get => onClickField;
            set => onClickField = value;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsInteractable())
            {
                onClickField.Invoke();
            }
        }
    }
}
