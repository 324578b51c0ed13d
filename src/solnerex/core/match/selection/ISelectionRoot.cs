using System;

namespace solnerex.core.match.selection
{
	/// <summary>
	/// The first node of an offer. It holds the current node, moves forward and back through the
	/// offer and, past the last node, writes the response to the session.
	/// </summary>
	public interface ISelectionRoot : ISelectionNode
	{
		ISelectionNode Current { get; }

		/// <summary>
		/// The counter of the message that opened the offer.
		/// </summary>
		int Counter { get; }

		event Action<ISelectionNode> OnChoiceEntered;

		event Action OnSelectionSent;

		void Advance();

		void Cancel();
	}
}
