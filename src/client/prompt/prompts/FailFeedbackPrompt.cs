/*
 * Fail-feedback prompt carrying data, one fixed lookup tag and an optional callback. Equality
 * compares only the lookup tags as sets, so any two instances are equal regardless of their data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using solnerex.core.data.composition;
using solnerex.core.ui.prompt.prompts;

namespace iron.client.prompt.prompts
{
    public class FailFeedbackPrompt : IPromptWithData, IPrefabPrompt, IEquatable<FailFeedbackPrompt>
    {
        public bool Resolved { get; private set; }

        public DataComposition PromptData { get; }
        
        public IEnumerable<string> PrefabLookupTags { get; }
        
        public Action OnResolved { get; private set; }

        public FailFeedbackPrompt(DataComposition data, Action onResolved = null)
        {
            PromptData = data;
            PrefabLookupTags = new[] {
                "FailFeedback",
            };
            OnResolved = onResolved;
        }

        /// <summary>
        /// Only sets the flag. The behaviour that dismisses the prompt invokes the callback.
        /// </summary>
        public void Resolve()
        {
            Resolved = true;
        }

        public bool Equals(FailFeedbackPrompt other)
        {
            if (other is null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            //Semantics compare equality
            if (PrefabLookupTags
                .Except(other.PrefabLookupTags).Any())
                return false;
            
            if (other.PrefabLookupTags
                .Except(PrefabLookupTags).Any())
                return false;

            return true;
        }

        public override bool Equals(object obj)
        {
            if (obj is null)
                return false;

            if (ReferenceEquals(this, obj))
                return true;

            // The exact type check keeps a derived type from comparing equal to this one.
            if (obj.GetType() != GetType())
                return false;

            return Equals((FailFeedbackPrompt) obj);
        }

        public override int GetHashCode()
        {
            if (PrefabLookupTags is null)
            {
                return 0;
            }
            
            // XOR over distinct tags ignores order and duplicates, matching the set equality
            // above. For example, ["a","b"] and ["b","a","a"] hash alike.
            return PrefabLookupTags.Distinct().Aggregate(0, (hash, tag) => hash ^ (tag == null ? 0 : tag.GetHashCode()));
        }
    }
}
