using solnerex.core.data.composition;

namespace solnerex.core.ui.prompt.prompts
{
	/// <summary>
	/// A prompt whose content is data that its view renders.
	/// </summary>
	public interface IPromptWithData : IPrompt
	{
		DataComposition PromptData { get; }
	}
}
