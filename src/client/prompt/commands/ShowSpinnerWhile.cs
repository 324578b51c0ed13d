/*
 * Shows a spinner prompt in the given scope while an inner enumerator runs, optionally waiting
 * until the spinner reports it has displayed. It then stops the spinner and waits for its display
 * command to finish.
 */
using System.Collections;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.ui.prompt.commands;
using iron.client.prompt.prompts;

namespace iron.client.prompt.commands
{
	public class ShowSpinnerWhile<T> : Command where T: IEnumerator
	{
		public readonly IronModalScope Scope;
		
		public readonly Spinner Spinner;

		public readonly bool WaitForDisplayed;

		public readonly T InnerEnumerator;
		
		public ShowSpinnerWhile(T innerEnumerator, IronModalScope scope, Spinner spinner = null, bool waitForDisplayed = false)
		{
			Scope = scope;
			// A default spinner carries no message or title.
			Spinner = spinner ?? new Spinner(null, null);
			InnerEnumerator = innerEnumerator;
			WaitForDisplayed = waitForDisplayed;
		}

		protected override IEnumerator execute()
		{
			DisplayIronPrompt spin = new DisplayIronPrompt(Scope, Spinner);
			// Started on its own rather than yielded, so the inner work proceeds while the spinner
			// shows.
			CommandUtil.Execute(spin);
			
			//Wait for the spinner to become visible
			if (WaitForDisplayed)
			{
				yield return new While(() => !Spinner.HasDisplayed)
					.Then(InnerEnumerator);
			}
			
			else
			{
				yield return InnerEnumerator;
			}
			
			Spinner.Stop();

			// Keeps this command running until the spinner's display coroutine has closed it.
			while (!spin.Completed)
			{
				yield return null;
			}
		}
	}
}
