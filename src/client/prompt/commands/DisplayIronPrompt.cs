/*
 * Command that finds the prompter registered for a modal scope and runs its Prompt coroutine to
 * completion. It logs an error when no prompter matches, and it skips the display when that
 * prompter's current prompt already equals this one.
 */
using System.Collections;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.ui.prompt.finders;
using solnerex.core.ui.prompt.prompts;
using iron.client.prompt.prompts;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace iron.client.prompt.commands
{
	public class DisplayIronPrompt : Command
	{
		public readonly IronModalScope Scope;
        
		public readonly IPrompt Prompt;
        
		private readonly IronPromptDisplayData displayData;

		public IronPrompter Prompter { get; private set; }

		public DisplayIronPrompt(IronModalScope scope, IPrompt prompt, IronPromptDisplayData displayData = null)
		{
			Scope = scope;
			Prompt = prompt;
			this.displayData = displayData;
		}

		protected override IEnumerator execute()
		{
			// Stays null when no prompter handles the scope or the one found is not an
			// IronPrompter.
			Prompter = ScopedModalPrompterFinder<IronModalScope>.FindPrompterForScope(Scope) as IronPrompter;
			
			if (Prompter == null)
			{
				Debug.LogError( $"No such prompter exists with scope {Scope} for displaying prompts in scene {SceneManager.GetActiveScene().name}");
				yield break;
			}

			//If we're already displaying a prompt, we don't need to retrigger here.
			if (Prompter.IsPrompting && Prompter.CurrentPrompt.Equals(Prompt))
			{
				yield break;
			}

			yield return Prompter.Prompt(Prompt, displayData);
		}
	}
}
