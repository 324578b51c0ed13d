/*
 * Binds a fail-feedback prompt's data to its view. On dismiss, it resolves the prompt first and
 * then runs the prompt's optional callback.
 */
using solnerex.core;
using solnerex.core.ui;
using solnerex.core.ui.prompt.behaviours;
using iron.client.prompt.prompts;

namespace iron.client.prompt.behaviours
{
    public class FailFeedbackPromptBehaviour : PromptBehaviour<FailFeedbackPrompt>
    {
        protected override void initialize()
        {
            GetComponent<SubscriptionProvider>().Data = Prompt.PromptData;
        }

        public void Event_Dismiss()
        {
            Prompt.Resolve();
            Prompt.OnResolved?.Invoke();
        }
    }
}
