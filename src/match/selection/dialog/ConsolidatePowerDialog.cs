/*
 * Slide-out dialog whose populateDialog only sets the header to the display text of the current
 * choice's prompt, read through the SelectionProvider.
 */
using UnityEngine;
using UnityEngine.UI;

using TMPro;

using solnerex.core;
using Canis.utils.ids;
using Canis.utils.localization;
using iron.match.selection.dialog;
using iron.match.selection.nodes;
using Canis.utils;

namespace iron.match.selection.dialog
{
    public class ConsolidatePowerDialog : SlideOutSelectionDialog
    {
        [SerializeField]
        private TMP_Text headerText;

        protected override void populateDialog()
        {
            Finder.TryFind(out SelectionProvider selectionProvider);
            headerText.text = ((LocalizableText)selectionProvider.CurrentChoice.Prompt).DisplayText;
        }
    }
}
