/*
 * Runs each child command to completion, one after another, and passes their yielded values up
 * unchanged. It adds no behaviour of its own, and its Blocking value comes from the base class's
 * check of its children.
 */
using System.Collections;
using System.Collections.Generic;
using solnerex.core.commands;
using solnerex.core.match.sequence.commands;
using Canis.utils.ids;

namespace iron.match.sequences
{
    public class GenericSequence : IronSequenceCommand
    {
        public GenericSequence(SequenceID id, string name, IList<Command> sequence) 
            : base(id, name, sequence)
        {
        }

        protected override IEnumerator executeSequence()
        {
            for (int i = 0; i < sequence.Count; i++)
            {
                var sequenceCommand = sequence[i];

                while (sequenceCommand.MoveNext())
                {
                    yield return sequenceCommand.Current;
                }
            }
        }
    }
}
