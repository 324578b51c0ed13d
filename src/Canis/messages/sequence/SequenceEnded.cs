using Canis.utils.ids;

namespace Canis.messages.sequence
{
	/// <summary>
	/// Closes the sequence opened last.
	/// </summary>
	public class SequenceEnded : GameMessage
	{
		public SequenceID SequenceID;
	}
}
