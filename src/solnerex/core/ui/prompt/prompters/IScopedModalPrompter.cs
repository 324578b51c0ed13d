using System.Collections.Generic;

namespace solnerex.core.ui.prompt.prompters
{
	/// <summary>
	/// A prompter that shows the prompts of the scopes it handles.
	/// </summary>
	public interface IScopedModalPrompter<TScope>
	{
		List<TScope> GetScopes();
		bool HandlesScope(TScope scope);
	}
}
