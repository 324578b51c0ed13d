namespace solnerex.core.client
{
	/// <summary>
	/// Names the client build that is running.
	/// </summary>
	public static class ClientVersion
	{
		public static string Client;
	}
}
