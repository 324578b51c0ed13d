namespace Canis.json.events
{
	/// <summary>
	/// An event that travels as a message between the rules engine and the client.
	/// </summary>
	public abstract class NetworkMessageEvent : SOLNEREXEvent
	{
	}
}
