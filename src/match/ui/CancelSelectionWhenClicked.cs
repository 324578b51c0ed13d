using UnityEngine;
using UnityEngine.EventSystems;
using solnerex.core;
using solnerex.core.match.selection;
using iron.match.selection;

namespace iron.match.ui
{
    /// <summary>
    /// A click cancels the current offer only when there is a current choice and it allows it.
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
            if (selectionProvider.CurrentChoice?.MayCancel == true)
            {
                selectionProvider.CurrentOffer.Cancel();
            }
        }
    }
}
