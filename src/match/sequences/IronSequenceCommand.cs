using System.Collections;
using System.Collections.Generic;
using solnerex.core.commands;
using solnerex.core.match.sequence.commands;
using Canis.utils.ids;
using iron.match.commands;

namespace iron.match.sequences
{
    /// <summary>
    /// Base for the match's sequence commands, adding a Blocking flag that subclasses may override
    /// with a fixed value.
    /// </summary>
    public abstract class IronSequenceCommand : SequenceCommand
    {
        protected IronSequenceCommand(SequenceID id, string name, IList<Command> sequence)
            : base(id, name, sequence)
        {

        }

        /// <summary>
        /// True while any child that has not completed is an IronMatchCommand with Blocking set;
        /// for example, a completed blocking child plus an unfinished non-blocking one give false.
        /// </summary>
        public virtual bool Blocking
        {
            get
            {
                foreach (var sequenceCommand in sequence)
                {
                    if (!sequenceCommand.Completed && sequenceCommand is IronMatchCommand {Blocking: true})
                    {
                        return true;
                    }
                }

                return false;
            }
        }
    }
}
