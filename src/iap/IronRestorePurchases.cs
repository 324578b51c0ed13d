/*
 * Restores in-app purchases from a UI event. It shows a text-only restoring dialog, runs the
 * store's restore command, and then closes that dialog. Success also disables the restore button,
 * while failure shows an OK prompt with the command's error or a default localization key. The
 * prompt field is shared between the sequence and resolveRestorePrompt, which clears it.
 */
using System.Collections;
using Canis.core;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.data.composition;
using solnerex.iap.store;
using gamelib.match.commands;
using iron.client.prompt;
using iron.client.prompt.commands;
using iron.client.prompt.prompts;
using iron.prompt.data;
using UnityEngine;
using UnityEngine.UI;

namespace iron.iap {
    public class IronRestorePurchases : MonoBehaviour {

        [SerializeField]
        private Button restorePurchasesButton;

        private GenericPrompt restorePurchasePrompt;

        public void Event_Restore() {
            solnerex.core.commands.CommandUtil.Execute(restorePurchasesSequence());
        }

        private IEnumerator restorePurchasesSequence() {
            Debug.Log("[IronRestorePurchases] restorePurchasesSequence");
            var iap = Finder.FindOrThrow<IAPStoreBehaviour>();

            restorePurchasePrompt = new GenericPrompt(new DataComposition(new GenericPromptData("iap.restoringPurchases")), "GenericPromptTextOnly");
            solnerex.core.commands.CommandUtil.Execute(new DisplayIronPrompt(IronModalScope.Dialog, restorePurchasePrompt));

            var restorePurchasesCommand = iap.RestorePurchases();

            // Both the ThenMaybe and OrElse branches resolve the restoring prompt before doing
            // anything else visible.
            yield return restorePurchasesCommand
                .ThenMaybe(() => {
                    Debug.Log("[IronRestorePurchases] ThenMaybe");
                    restorePurchasesButton.interactable = false;
                    resolveRestorePrompt();
                })
                .OrElse(() => {
                    // command?.error gives null for a null command, and that null then falls back
                    // to the default key below.
                    var command = (IAPRestorePurchasesCommand)restorePurchasesCommand;
                    Debug.Log("[IronRestorePurchases] OrElse(" + command?.error + ")");
                    resolveRestorePrompt();
                    var message = command?.error ?? "iap.restorePurchasesError";
                    solnerex.core.commands.CommandUtil.Execute(new ShowOkPrompt(message));
                });
        }

        private void resolveRestorePrompt() {
            // Resolves with -1 and drops the reference; each new sequence assigns a fresh prompt
            // before using it.
            restorePurchasePrompt.Resolve(-1);
            restorePurchasePrompt = null;
        }
    }
}
