using Canis.messages;

namespace Networking.selection.messages.outgoing
{
	/// <summary>
	/// Tells the client that the selection it was offered is over.
	/// </summary>
	public class SelectionFinished : GameMessage
	{
	}
}
