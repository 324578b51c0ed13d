/*
 * Unlock cutscene behaviour whose initialize only binds the prompt data, replacing the base
 * cutscene setup and its version tracking.
 */
using solnerex.core;
using solnerex.core.ui;
using gamelib.ui;

namespace iron.client.prompt.behaviours
{
	public class CutsceneUnlockPromptBehavior : CutscenePromptBehavior
	{
        protected override void initialize()
        {
            GetComponent<SubscriptionProvider>().Data = Prompt.PromptData;
        }

    }
}
