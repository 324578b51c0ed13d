using solnerex.core.ui.prompt.prompts;
using UnityEngine;

namespace solnerex.core.ui.prompt.behaviours
{
	/// <summary>
	/// A part of a prompt's view. The prompter hands it the prompt it shows once the view is made.
	/// </summary>
	public class PromptBehaviour : MonoBehaviour
	{
		protected IPrompt prompt { get; private set; }

		public void Initialize(IPrompt shown)
		{
			prompt = shown;
			initialize();
		}

		protected virtual void initialize()
		{
		}
	}
}
