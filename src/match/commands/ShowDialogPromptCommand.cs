/*
 * Shows a cutscene dialog prompt and then, depending on the display mode in its cutscene data,
 * waits for the prompt to resolve. Apart from click-through, a cutscene manager signal resolves
 * the prompt through its callback. In the wait-for-any-input mode, this command fires that signal
 * itself once input arrives.
 */
using System.Collections;
using cutscenes;
using solnerex.core;
using solnerex.core.commands;
using gamelib.data;
using iron.client.prompt;
using iron.client.prompt.commands;
using iron.client.prompt.prompts;

namespace iron.match.commands
{

    public class ShowDialogPromptCommand : IronMatchCommand
    {

        private readonly CutscenePrompt prompt;
        private readonly bool blocking;
        private readonly bool blockSelection;

        public ShowDialogPromptCommand(CutscenePrompt prompt, bool blocking, bool blockSelection)
        {
            this.prompt = prompt;
            this.blocking = blocking;
            this.blockSelection = blockSelection;
        }

        protected override IEnumerator execute()
        {

            CommandUtil.Execute(new DisplayIronPrompt(IronModalScope.Dialog, prompt));

            var cutsceneData = prompt.PromptData.GetOne<CutsceneData>();
            var displayMode = cutsceneData.DisplayMode;
            var csm = Finder.FindOrThrow<CutSceneManager>();

            csm.BlockProgress = blockSelection;

            switch (displayMode)
            {
                case DisplayMode.ClickThrough:
                    // Nothing here resolves a click-through prompt, so it polls each frame until
                    // something else does.
                    while (!prompt.Resolved)
                    {
                        yield return null;
                    }

                    break;

                case DisplayMode.WaitForGameAction:
                    // The signal wait is started as a separate command, so this command finishes
                    // at once and the prompt resolves later, when the signal fires.
                    CommandUtil.Execute(csm.WaitForSignal(cutsceneData.Signal, delegate { prompt.Resolve(); }));
                    break;

                case DisplayMode.WaitForSignal:
                    // Here the signal wait runs inside this command, so the command lasts until
                    // the signal arrives.
                    var signal = csm.WaitForSignal(cutsceneData.Signal, delegate { prompt.Resolve(); });
                    while (signal.MoveNext()) yield return signal.Current;
                    break;

                case DisplayMode.WaitForAnyInput:

                    // Started separately so that input is watched alongside the signal wait below;
                    // when input comes in it fires the same signal, and that signal resolves the
                    // prompt.
                    CommandUtil.Execute(waitForAnyInput(csm, cutsceneData));

                    // Wait for the signal last so that if it happens to happen during start push action
                    // Then we do not want to progress the prompt until the player has pushed their first action.
                    var anyInputSignal = csm.WaitForSignal(cutsceneData.Signal, delegate { prompt.Resolve(); });
                    while (anyInputSignal.MoveNext()) yield return anyInputSignal.Current;
                    break;

            }
        }

        /// <summary>
        /// Polls a WaitForAnyInput enumerator once per frame until it ends, then fires the prompt's
        /// signal.
        /// </summary>
        private IEnumerator waitForAnyInput(CutSceneManager csm, CutsceneData cutsceneData)
        {
            var waitForAnyInput = new WaitForAnyInput();
            while (waitForAnyInput.MoveNext())
            {
                yield return null;
            }

            csm.FireSignal(cutsceneData.Signal);

        }

        public override bool Blocking
        {
            get { return blocking; }
        }
    }

}
