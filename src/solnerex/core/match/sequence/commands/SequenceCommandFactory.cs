using System.Collections.Generic;
using Canis.attributes;
using Canis.utils.ids;
using solnerex.core.commands;
using solnerex.core.match.commands;

namespace solnerex.core.match.sequence.commands
{
	/// <summary>
	/// Turns a parsed element into the command that plays it: a sequence into its sequence command
	/// over its elements' commands, a single message into a generic sequence of its one command.
	/// </summary>
	public class SequenceCommandFactory
	{
		private readonly SequenceCommands sequenceCommands;
		private readonly MessageCommands messageCommands;

		public SequenceCommandFactory(SequenceCommands sequenceCommands, MessageCommands messageCommands)
		{
			this.sequenceCommands = sequenceCommands;
			this.messageCommands = messageCommands;
		}

		public SequenceCommand GetCommand(SequenceElement element)
		{
			if (element.IsSequence)
			{
				return sequenceCommands.Create(element.ID, element.Name, element.Attributes, commandsOf(element.Children));
			}
			var commands = commandsOf(new[] { element });
			return sequenceCommands.Create(SequenceID.Empty, null, new MutableAttributes(), commands);
		}

		private List<Command> commandsOf(IEnumerable<SequenceElement> elements)
		{
			var commands = new List<Command>();
			foreach (SequenceElement element in elements)
			{
				Command command = element.IsSequence ? GetCommand(element) : messageCommands.Create(element.Message);
				if (command != null)
				{
					commands.Add(command);
				}
			}
			return commands;
		}
	}
}
