/*
 * Cutscene prompt carrying its data and caller-supplied prefab lookup tags. Resolving only marks
 * it resolved and discards any passed result, so Result stays at its default.
 */
using System.Collections.Generic;
using Canis.utils.ids;
using solnerex.core.data.composition;
using solnerex.core.ui.prompt.prompts;

namespace iron.client.prompt.prompts
{
    public class CutscenePrompt : IPromptWithData, IResolvablePrompt<EntityID>, IPrefabPrompt
    {
        public bool Resolved { get; private set; }

        public DataComposition PromptData { get; }

        public EntityID Result { get; }

        public CutscenePrompt(DataComposition data, IEnumerable<string> tags)
        {
            PromptData = data;
            PrefabLookupTags = tags;
        }

        public void Resolve(EntityID result)
        {
            Resolved = true;
        }

        public void Resolve()
        {
            Resolved = true;
        }

        public IEnumerable<string> PrefabLookupTags { get; }
    }
}
