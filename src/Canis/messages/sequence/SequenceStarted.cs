using Canis.attributes;
using Canis.utils.ids;

namespace Canis.messages.sequence
{
	/// <summary>
	/// Opens a named sequence: the messages up to its SequenceEnded belong to it.
	/// </summary>
	public class SequenceStarted : GameMessage
	{
		public SequenceID SequenceID;
		public string Name;
		public ReadOnlyAttributes Attributes;
	}
}
