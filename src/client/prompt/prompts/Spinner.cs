/*
 * Loading-spinner prompt whose data holds a description and a name built from the optional message
 * and title. It resolves only through Stop and gives way to any other spinner.
 */
using Canis.utils.localization;
using solnerex.core.data.composition;
using solnerex.core.ui.prompt.prompts;
using iron.data;

namespace iron.client.prompt.prompts
{
    public class Spinner : IPromptWithData, IYieldablePrompt
    {
        public readonly LocalizedString ShownMessage;
        public readonly LocalizedString ShownTitle;
        public DataComposition PromptData { get; }
        
        public bool Resolved { get; private set; }
        
        /// <summary>
        /// Set from outside; ShowSpinnerWhile can wait for it to become true.
        /// </summary>
        public bool HasDisplayed { get; set; }

        public Spinner(LocalizedString shownMessage = null, LocalizedString shownTitle = null)
        {
            ShownMessage = shownMessage;
            ShownTitle = shownTitle;
            PromptData = new DataComposition();
            if (ShownMessage is object) PromptData.Add(new BasicDescription(ShownMessage.DisplayText));
            if (ShownTitle is object) PromptData.Add(new BasicName(ShownTitle.DisplayText));
        }

        public void Stop()
        {
            Resolved = true;
        }

        bool IYieldablePrompt.YieldsTo(IPrompt other)
        {
            // GenericPrompter lets a new prompt start over the current one only when that prompt
            // yields, so spinners can stack on one another.
            return other is Spinner;
        }

        public bool DismissOnYield => false;
    }
}
