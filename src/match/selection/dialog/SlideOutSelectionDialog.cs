/*
 * Turns a selection dialog into a sliding panel. Showing and hiding set the Animator's "Expanded"
 * bool instead of toggling the object. Content is filled one frame after showing, and state is
 * cleared on hiding. Both overrides are sealed, so subclasses customise only populateDialog and
 * clearState.
 */
using System.Collections;
using UnityEngine;

namespace iron.match.selection.dialog
{
    public class SlideOutSelectionDialog : SelectionDialog
    {
        [SerializeField]
        private Animator expandAnimator = null;

        /// <summary>
        /// The parameter name is hashed once per instance, so SetBool doesn't look up the string on
        /// each call.
        /// </summary>
        private readonly int EXPAND_HASH = Animator.StringToHash("Expanded");

        protected sealed override void onShow()
        {
            expandAnimator.SetBool(EXPAND_HASH, true);
            StartCoroutine(delayedPopulate());
        }

        protected sealed override void onHide()
        {
            expandAnimator.SetBool(EXPAND_HASH, false);
            clearState();
        }

        private IEnumerator delayedPopulate()
        {
            // Waits one frame, so populateDialog runs on the frame after the Animator is told to
            // expand.
            yield return null;
            populateDialog();
        }

        protected virtual void populateDialog()
        {

        }

        protected virtual void clearState()
        {

        }
    }
}
