/*
 * Sets the header to the selection node's prompt text, or to null when no node is set.
 */
using TMPro;
using UnityEngine;

namespace iron.match.selection.dialog 
{
    public class LeavePowerDialog : SlideOutSelectionDialog
    {
        [SerializeField] TMP_Text headerText;

        protected override void populateDialog()
        {
            headerText.text = selectionNode?.Prompt.DisplayText;
        }
    }
}
