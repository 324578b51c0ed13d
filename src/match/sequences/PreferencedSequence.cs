/*
 * Runs its child commands in order unless a boolean player preference, keyed by the sequence's
 * GameLogFlavor attribute, is on; in that case the whole sequence is skipped.
 */
using Canis.utils.ids;
using solnerex.core.commands;
using solnerex.core.match.commands;
using System.Collections;
using System;
using solnerex.core.settings.playerPrefs.definitions;
using IronCanis.data.attributes;

namespace iron.match.sequences
{
    public class PreferencedSequence : IronSequenceCommand
    {
        [SequenceCommandConstructor("PreferencedSequence")]
        public PreferencedSequence(SequenceID id, string name, System.Collections.Generic.IList<Command> sequence) : base(id, name, sequence) { }

        protected override IEnumerator executeSequence()
        {
            // A null flavor is replaced by String.Empty before it is used as the preference key.
            String filter = GetAttribute(IronAttributes.GameLogFlavor).Value ?? String.Empty;
            if (PrefsManager.GetConfig<BoolPrefDefinition>(filter).Get().Get() == true)
            {
                yield break;
            }

            for (int i = 0; i < sequence.Count; i++)
            {
                var childIter = sequence[i];

                while (childIter.MoveNext())
                {
                    yield return childIter.Current;
                }
            }
        }
    }
}
