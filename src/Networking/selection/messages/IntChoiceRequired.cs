namespace Networking.selection.messages
{
	/// <summary>
	/// Pick a number from MinAmount to MaxAmount.
	/// </summary>
	public class IntChoiceRequired : SelectionMessage
	{
		public string Kind;
		public int MinAmount;
		public int MaxAmount;
	}
}
