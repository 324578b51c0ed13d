/*
 * Opens and closes the dialog by setting the animator's Expanded flag when the dialog is shown and
 * hidden.
 */
using UnityEngine;

namespace iron.match.selection.dialog
{
    public class RavenChoiceDialog : SelectionDialog
    {
        readonly int EXPAND_HASH = Animator.StringToHash("Expanded");
        [SerializeField] Animator expandAnimator;

        protected override void onShow()
        {
            expandAnimator.SetBool(EXPAND_HASH, true);
        }

        protected override void onHide()
        {
            expandAnimator.SetBool(EXPAND_HASH, false);
        }
    }
}
