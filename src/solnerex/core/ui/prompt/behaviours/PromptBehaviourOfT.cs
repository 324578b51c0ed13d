using solnerex.core.ui.prompt.prompts;

namespace solnerex.core.ui.prompt.behaviours
{
	/// <summary>
	/// A part of the view of one kind of prompt.
	/// </summary>
	public class PromptBehaviour<T> : PromptBehaviour where T : class, IPrompt
	{
		protected T Prompt => prompt as T;
	}
}
