using System.Collections.Generic;
using Canis.attributes;
using Canis.messages;
using Canis.messages.sequence;
using Canis.utils.ids;

namespace solnerex.core.match.sequence
{
	/// <summary>
	/// One message of a game's stream, or a named sequence of elements.
	/// </summary>
	public class SequenceElement
	{
		public SequenceElement(IGameMessage message)
		{
			Message = message;
		}

		internal SequenceElement(SequenceStarted start)
		{
			ID = start.SequenceID;
			Name = start.Name;
			Attributes = start.Attributes ?? new MutableAttributes();
			Children = new List<SequenceElement>();
		}

		/// <summary>
		/// The message of a single element; null for a sequence.
		/// </summary>
		public IGameMessage Message { get; }

		public SequenceID ID { get; }

		public string Name { get; }

		public ReadOnlyAttributes Attributes { get; }

		/// <summary>
		/// The elements of a sequence, in order; null for a single message.
		/// </summary>
		public List<SequenceElement> Children { get; }

		public bool IsSequence => Children != null;
	}
}
