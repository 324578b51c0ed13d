/*
 * Holds an animator bool parameter true while the pointer is over this UI element and sets it
 * false when the pointer leaves.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace iron.ui
{
    public class SetAnimParamOnHover : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField]
        Animator animator;

        [SerializeField]
        string animParam;

        public void OnPointerEnter(PointerEventData eventData)
        {
            animator.SetBool(animParam, true);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            animator.SetBool(animParam, false);
        }
    }
}
