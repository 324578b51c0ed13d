namespace solnerex.core.ui.prompt.prompts
{
	/// <summary>
	/// A prompt that can be closed without an answer, as when its prompter goes away.
	/// </summary>
	public interface IDismissablePrompt : IPrompt
	{
		void Dismiss();
	}
}
