using System.Collections;
using solnerex.core;
using solnerex.core.match.selection;
using UnityEngine;
using iron.match.selection;
using cutscenes;

namespace iron.match.scenario.cutscene {

	/// <summary>
	/// Waits until count selections, optionally of one kind, have been sent, then fires the signal.
	/// </summary>
	public class CutSceneWaitForSelectionCommit : CutSceneAction {

		[SerializeField]
		private string signal;

		[SerializeField]
		private string kind;

		[SerializeField]
		private int count = 1;

		// Must be member variable, otherwise late evaluation of the selection to wait on in the couroutine
		private ISelectionRoot selectionToWaitOn;

		private int remaining;

		public override iron.match.commands.IronMatchCommand Play() {
			return new solnerex.core.commands.IronExecuteEnumerator(play());
		}

		private bool selectionActive = true;

		private IEnumerator play() {
			var selectionProvider = Finder.FindOrThrow<SelectionProvider>();

			remaining = count;
			while (remaining > 0) {
				// Skips the offer already handled, so a single offer is never counted twice while
				// it stays current.
				while (selectionProvider.CurrentOffer == null || selectionProvider.CurrentOffer == selectionToWaitOn
				       || (!string.IsNullOrEmpty(kind) && selectionProvider.CurrentOffer.Kind != kind)) {
					yield return null;
				}

				selectionToWaitOn = selectionProvider.CurrentOffer;
				selectionActive = true;
				selectionToWaitOn.OnSelectionSent += selectionSend;
				// selectionActive is set back to true each round, so this inner loop waits until
				// the tracked offer has been sent or replaced before looking for a new offer.
				while (selectionActive && selectionProvider.CurrentOffer == selectionToWaitOn) {
					yield return null;
				}
				selectionToWaitOn.OnSelectionSent -= selectionSend;
			}
		}

		public override string ToString() {
			string killed = "";
			return "Wait for selection finished: " + killed;
		}

        /// <summary>
        /// Unsubscribes on each send, so every offer counts at most once toward remaining.
        /// </summary>
        private void selectionSend() {
			remaining--;
			selectionActive = false;
			selectionToWaitOn.OnSelectionSent -= selectionSend;
			if (remaining <= 0 && !string.IsNullOrEmpty(signal)) {
				solnerex.core.Finder.FindOrThrow<cutscenes.CutSceneManager>().FireSignal(signal);
			}
		}
	}

}
