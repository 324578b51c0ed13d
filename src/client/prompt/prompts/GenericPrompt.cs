/*
 * General prompt with data, lookup tags taken from the constructor's params, and an integer
 * result.
 */
using System.Collections.Generic;
using solnerex.core.data.composition;
using solnerex.core.ui.prompt.prompts;

namespace iron.client.prompt.prompts
{
    public class GenericPrompt : IPromptWithData, IResolvablePrompt<int>, IPrefabPrompt
    {
        public bool Resolved { get; private set; }
        public DataComposition PromptData { get; }

        public GenericPrompt(DataComposition data, params string[] subSection)
        {
            PromptData = data;
            PrefabLookupTags = subSection;
        }

        public int Result { get; private set; }

        /// <summary>
        /// Without an argument the result is -1. The value is stored before the resolved flag is
        /// set.
        /// </summary>
        public void Resolve(int result = -1)
        {
            Result = result;
            Resolved = true;
        }

        public IEnumerable<string> PrefabLookupTags { get; }
    }
}
