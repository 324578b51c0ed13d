/*
 * Abstract base for prompters that are Unity components. Subclasses supply the current prompt and
 * the coroutine that shows a prompt, and the base holds the serialized list of modal scopes the
 * prompter answers for.
 */
using System.Collections;
using System.Collections.Generic;
using solnerex.core;
using solnerex.core.ui.prompt.prompters;
using solnerex.core.ui.prompt.prompts;
using UnityEngine;
// ReSharper disable PossibleMultipleEnumeration

namespace iron.client.prompt
{
    
    /// <summary>
    /// Base IPrompter class for Iron.
    /// </summary>
    public abstract class IronPrompter : MonoBehaviour, IScopedModalPrompter<IronModalScope>
    {
        [SerializeField] private List<IronModalScope> scopes;

        public abstract IPrompt CurrentPrompt { get; }
        /// <summary>
        /// A prompter counts as prompting whenever its subclass reports a current prompt.
        /// </summary>
        public bool IsPrompting => CurrentPrompt != null;

        public abstract IEnumerator Prompt(IPrompt prompt, IronPromptDisplayData displayData = null);
        
        public List<IronModalScope> GetScopes()
        {
            return scopes;
        }

        public bool HandlesScope(IronModalScope scope)
        {
            // Scope matching is a plain membership test on the serialized list.
            return scopes.Contains(scope);
        }

        protected void Start()
        {
        }
    }
}
