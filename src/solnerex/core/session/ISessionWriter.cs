namespace solnerex.core.session
{
	/// <summary>
	/// Sends the client's messages (responses, game log entries) to the rules engine of the match.
	/// </summary>
	public interface ISessionWriter
	{
		void Write(object message);
	}
}
