/*
 * Extends IPrompt with a set of string tags for looking up the prefab that the prompt uses.
 */
using solnerex.core.ui.prompt.prompts;
using System.Collections.Generic;
using System.Reflection;

namespace iron.client.prompt.prompts
{
    [Obfuscation(Exclude = false, ApplyToMembers = true, StripAfterObfuscation = true)]
    public interface IPrefabPrompt : IPrompt
    {
        // ---------------
        // -- Accessors --
        // ---------------
        IEnumerable<string> PrefabLookupTags { get; }
    }
}
