/*
 * Base for match commands, each of which must declare whether it is Blocking.
 */
using solnerex.core.commands;

namespace iron.match.commands
{
    public abstract class IronMatchCommand : Command
    {
        public abstract bool Blocking { get; }
    }
}
