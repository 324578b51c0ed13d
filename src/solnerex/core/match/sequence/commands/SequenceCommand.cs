using System.Collections;
using System.Collections.Generic;
using Canis.attributes;
using Canis.utils.ids;
using solnerex.core.commands;

namespace solnerex.core.match.sequence.commands
{
	/// <summary>
	/// The command of a named sequence: runs the commands of the sequence's messages as
	/// executeSequence says, and reads the sequence's attributes.
	/// </summary>
	public abstract class SequenceCommand : Command
	{
		protected readonly IList<Command> sequence;

		protected SequenceCommand(SequenceID id, string name, IList<Command> sequence)
		{
			ID = id;
			Name = name;
			this.sequence = sequence;
		}

		public SequenceID ID { get; }

		public string Name { get; }

		internal ReadOnlyAttributes Attributes { get; set; } = new MutableAttributes();

		public ReadOnlyAttribute<T> GetAttribute<T>(AttributeDefinition<T> definition)
		{
			return Attributes.GetAttribute(definition);
		}

		protected abstract IEnumerator executeSequence();

		protected override IEnumerator execute()
		{
			return executeSequence();
		}
	}
}
