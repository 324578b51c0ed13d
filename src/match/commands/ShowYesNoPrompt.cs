/*
 * Shows a generic dialog whose No and Yes buttons call the given actions. When the command is
 * built as blocking, it waits until the prompt is resolved.
 */
using System;
using System.Collections;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.data.composition;
using iron.client.prompt;
using iron.client.prompt.commands;
using iron.client.prompt.prompts;
using iron.prompt.data;

namespace iron.match.commands
{

    public class ShowYesNoPrompt : IronMatchCommand
    {

        private GenericPrompt currentPrompt;
        private readonly string body;
        private readonly bool blocking;
        private readonly Action onNoSelected;
        private readonly Action onYesSelected;

        /// <summary>
        /// Null until execute has run past its first frame, because the prompt is created only
        /// then.
        /// </summary>
        public GenericPrompt Prompt
        {
            get { return currentPrompt; }
        }

        public ShowYesNoPrompt(string body, Action onNoSelected, Action onYesSelected, bool blocking = false)
        {
            this.body = body;
            this.blocking = blocking;
            this.onNoSelected = onNoSelected;
            this.onYesSelected = onYesSelected;
        }

        protected override IEnumerator execute()
        {

            // Waits one frame before building the prompt.
            yield return null;

            var noButton = new PromptButton("generic.no", onNoSelected);
            var yesButton = new PromptButton("generic.yes", onYesSelected);
            var promptData = new GenericPromptData(body, noButton, yesButton);

            currentPrompt = new GenericPrompt(new DataComposition(promptData), new[] {"GenericPrompt"});
            CommandUtil.Execute(new DisplayIronPrompt(IronModalScope.Dialog, currentPrompt));

            // Non-blocking use ends right after the prompt is shown, and leaves resolution to the
            // caller, who can watch Prompt.
            if (blocking)
            {
                while (!currentPrompt.Resolved)
                {
                    yield return null;
                }

            }
        }

        public override bool Blocking
        {
            get { return blocking; }
        }
    }

}
