using Canis.messages;
using Canis.utils.ids;

namespace IronCanis.networking.messages.outgoing
{
	/// <summary>
	/// The answer to a move selection; no move choice means the move was cancelled.
	/// </summary>
	public class MoveSelection : GameMessage
	{
		public readonly MoveChoice MoveChoice;
		public readonly int Counter;

		public MoveSelection(GameID gameID, MoveChoice moveChoice, int counter)
		{
			GameID = gameID;
			MoveChoice = moveChoice;
			Counter = counter;
		}
	}
}
