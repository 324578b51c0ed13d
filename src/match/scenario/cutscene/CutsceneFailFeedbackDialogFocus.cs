/*
 * Reacts to selection fail feedback during a cutscene. It finds the prompter for the dialog modal
 * scope, and if that prompter's current prompt is a cutscene prompt, it marks the prompt's
 * cutscene data dirty. The base class decides when this handler is attached and when it is
 * removed.
 */
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.match.selection.filtering;
using solnerex.core.ui.prompt.finders;
using iron.client.prompt;
using iron.client.prompt.prompts;
using iron.match.commands;
using gamelib.data;

namespace iron.match.scenario.cutscene
{
    public class CutsceneFailFeedbackDialogFocus : CutsceneInstallFailFeedback
    {
        private IronPrompter ironPrompter;

        protected override void failFeedbackAction()
        {
            ironPrompter = ScopedModalPrompterFinder<IronModalScope>.FindPrompterForScope(IronModalScope.Dialog) as IronPrompter;
            if (ironPrompter.CurrentPrompt is CutscenePrompt cutscenePrompt)
            {
                cutscenePrompt.PromptData.GetOne<CutsceneData>().MarkDirty(); //Just to notify in case there is some update in the future
            }
        }
    }
}
