namespace Canis.json.events
{
	/// <summary>
	/// Anything the rules engine or the server sends to the client.
	/// </summary>
	public abstract class SOLNEREXEvent
	{
	}
}
