/*
 * Event_Show opens a text-only "iap.purchasing" prompt in dialog scope and keeps a reference to
 * it. Event_Hide resolves that prompt with -1 and forgets it.
 */
using solnerex.core.commands;
using solnerex.core.data.composition;
using iron.client.prompt;
using iron.client.prompt.commands;
using iron.client.prompt.prompts;
using iron.prompt.data;
using UnityEngine;

namespace iron.iap
{
    public class IAPPurchaseSpinner : MonoBehaviour
    {
        private GenericPrompt prompt;
        
        public void Event_Show()
        {
            // No buttons are given, so closing this prompt is left to Event_Hide.
            GenericPromptData promptData = new GenericPromptData("iap.purchasing", new PromptButton[] {});
            prompt = new GenericPrompt(new DataComposition(promptData), "GenericPromptTextOnly");
            CommandUtil.Execute(new DisplayIronPrompt(IronModalScope.Dialog, prompt, null));
        }

        public void Event_Hide()
        {
            // Makes a hide with nothing shown, or a second hide, do nothing.
            if (prompt == null)
            {
                return;
            }

            prompt.Resolve(-1);
            prompt = null;
        }
    }
}
