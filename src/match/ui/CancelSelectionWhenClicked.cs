using UnityEngine;
using UnityEngine.EventSystems;
using solnerex.core;
using solnerex.core.match.selection;
using iron.match.selection;

namespace iron.match.ui
{
    /// <summary>
    /// A click cancels the current offer only when the current choice allows it. There must always
    /// be a current choice.
    /// </summary>
    public class CancelSelectionWhenClicked : MonoBehaviour, IPointerClickHandler
    {
        SelectionProvider selectionProvider;

        void Start()
        {
            selectionProvider = Finder.FindOrThrow<SelectionProvider>();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (selectionProvider.CurrentChoice.MayCancel)
            {
                selectionProvider.CurrentOffer.Cancel();
            }
        }
    }
}
