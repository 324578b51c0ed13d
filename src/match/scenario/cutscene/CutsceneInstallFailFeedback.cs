/*
 * Base cutscene step that subscribes failFeedbackAction to the selection filter's FailFeedback
 * event. It removes that subscription when the cutscene manager reports the "next" signal.
 * Subclasses override the handler to react while the subscription is live.
 */
using System.Collections;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.match.selection.filtering;
using solnerex.core.ui.prompt.finders;
using iron.match.commands;
using cutscenes;
using iron.client.prompt;
using iron.client.prompt.prompts;

namespace iron.match.scenario.cutscene
{
    public abstract class CutsceneInstallFailFeedback : cutscenes.CutSceneAction
    {
        public override commands.IronMatchCommand Play()
        {
            return new solnerex.core.commands.IronExecuteEnumerator(play(), false);
        }

        private IEnumerator play()
        {

            var cutsceneManager = Finder.FindOrThrow<CutSceneManager>();
            var filter = Finder.FindOrThrow<IronSelectionFilter>();
            filter.FailFeedback += failFeedbackAction;
            // The enumerator ends right after handing the wait command to CommandUtil.Execute.
            // Unsubscribing therefore happens in that callback, not in this step.
            CommandUtil.Execute(cutsceneManager.WaitForSignal("next", () =>
            {
                filter.FailFeedback -= failFeedbackAction;
            }));
            yield break;
        }

        /// <summary>
        /// Empty by default; overrides run each time FailFeedback fires between this step and the
        /// "next" signal.
        /// </summary>
        protected virtual void failFeedbackAction()
        {
            
        }
    }
}
