/*
 * Shows a dialog-scope generic prompt with the given message key and a single "generic.ok" button
 * that invokes the optional onResolved callback. When blocking is set, execution polls each frame
 * until the prompt reports Resolved, and Blocking returns the same flag.
 */
using System;
using System.Collections;

using iron.client.prompt;
using iron.client.prompt.commands;
using iron.client.prompt.prompts;
using iron.match.commands;
using iron.prompt.data;

using solnerex.core.commands;
using solnerex.core.data.composition;
using solnerex.core.match.commands;

using EntityComponent = solnerex.core.match.EntityComponent;

namespace gamelib.match.commands
{
	public class ShowOkPrompt : IronMatchCommand
	{
		private string message;
		private bool blocking;
		private Action onResolved;

		//Turn this to true to make the command wait for the prompt to actual resolve.
		public ShowOkPrompt(string pMessage, bool pBlocking = false, Action onResolved = null)
		{
			message = pMessage;
			blocking = pBlocking;
			this.onResolved = onResolved;
		}

		protected override IEnumerator execute()
		{
			DataComposition promptData = new DataComposition();
			// The null-conditional call lets a null onResolved pass, so the button then only
			// closes the prompt.
			GenericPromptData ok = new GenericPromptData(message, new PromptButton("generic.ok", () => onResolved?.Invoke()));
			promptData.Add(ok);
			GenericPrompt currentPrompt = new GenericPrompt(promptData, new string[] {"GenericPrompt"});
			CommandUtil.Execute(new DisplayIronPrompt(IronModalScope.Dialog, currentPrompt));

			// When not blocking, the command finishes right after queuing the display, with the
			// prompt still open.
			if (blocking)
			{
				while (!currentPrompt.Resolved)
				{
					yield return null;
				}
			}
		}

		public override bool Blocking => blocking;
	}
}
