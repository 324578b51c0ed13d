namespace Networking.selection.messages.outgoing
{
	/// <summary>
	/// The id of the choice picked; null when cancelled.
	/// </summary>
	public class CustomChoice : SelectionResponse
	{
		public readonly string Choice;

		public CustomChoice(CustomChoiceRequired message, string choice) : base(message)
		{
			Choice = choice;
		}
	}
}
