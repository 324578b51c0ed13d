/*
 * Shows a yes/no quit confirmation dialog and keeps at most one open: the stored prompt blocks new
 * requests until Update sees it resolved and clears it. Yes asks the sibling
 * ExitApplicationControl to quit.
 */
using UnityEngine;

using solnerex.core;
using solnerex.core.client;
using solnerex.core.commands;
using solnerex.core.data.composition;

using iron.prompt.data;
using iron.client.prompt;
using iron.client.prompt.prompts;
using iron.client.prompt.commands;

namespace iron.ui
{
    public class QuitConfirmationModal : MonoBehaviour
    {
        GenericPrompt prompt;

        public void Event_ShowModal()
        {
            // A second press while the prompt is still open is ignored.
            if (prompt != null) { return; }
            var buttonYes = new PromptButton("generic.yes", () => GetComponent<ExitApplicationControl>().RequestQuit());
            var buttonNo = new PromptButton("generic.no", () => { });
            // Buttons are passed No first, then Yes.
            var promptData = new GenericPromptData("prompts.quit.confirmation", buttonNo, buttonYes);
            prompt =
                new GenericPrompt(new DataComposition(promptData), "GenericPrompt");

            CommandUtil.Execute(new DisplayIronPrompt(IronModalScope.Dialog, prompt));
        }

        void Update()
        {
            if (prompt != null && prompt.Resolved)
            {
                prompt = null;
            }
        }
    }
}
