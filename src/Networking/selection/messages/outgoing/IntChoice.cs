/*
 * Answers an int-choice request with the picked number; the base copies game and counter.
 */
namespace Networking.selection.messages.outgoing
{
	/// <summary>
	/// The number picked.
	/// </summary>
	public class IntChoice : SelectionResponse
	{
		public readonly int Choice;

		public IntChoice(IntChoiceRequired message, int choice) : base(message)
		{
			Choice = choice;
		}
	}
}
