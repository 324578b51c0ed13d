namespace solnerex.core.ui.prompt.prompts
{
	/// <summary>
	/// An open prompt that lets some newer prompts show over it instead of making them wait.
	/// </summary>
	public interface IYieldablePrompt : IPrompt
	{
		bool YieldsTo(IPrompt other);
	}
}
