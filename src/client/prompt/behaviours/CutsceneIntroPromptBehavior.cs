/*
 * Intro cutscene behaviour: initialize only binds the prompt data, replacing the base setup, and
 * dismissing also hides the playmat shield found in the scene.
 */
using solnerex.core;
using solnerex.core.ui;
using gamelib.ui;

namespace iron.client.prompt.behaviours
{
	public class CutsceneIntroPromptBehavior : CutscenePromptBehavior
	{
        protected override void initialize()
        {
            GetComponent<SubscriptionProvider>().Data = Prompt.PromptData;
        }
     
        public override void Event_Dismiss()
        {
            base.Event_Dismiss();
            Finder.FindOrThrow<PlaymatShield>().Hide();
        }

    }
}
