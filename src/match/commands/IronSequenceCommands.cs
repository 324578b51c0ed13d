/*
 * Supplies the match's sequence factory. Every generic sequence becomes a GenericSequence built
 * from the given ID, name and command list; the attributes argument is not passed on.
 */
using System.Collections.Generic;
using Canis.attributes;
using Canis.utils.ids;
using solnerex.core.commands;
using solnerex.core.match.commands;
using solnerex.core.match.sequence.commands;
using iron.match.sequences;

namespace iron.match.commands
{
    public class IronSequenceCommands : SequenceCommands
    {
        protected override SequenceCommand Generic(SequenceID id, string name, ReadOnlyAttributes attributes, IList<Command> sequence) {
            return new GenericSequence(id, name, sequence);
        }
    }
}
