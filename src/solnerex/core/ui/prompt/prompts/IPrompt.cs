namespace solnerex.core.ui.prompt.prompts
{
	/// <summary>
	/// Something a prompter shows.
	/// </summary>
	public interface IPrompt
	{
		bool Resolved { get; }
	}
}
