namespace solnerex.core
{
	/// <summary>
	/// The framework's logger; the game only names it (the end-game prompt imports it).
	/// </summary>
	public static class Logger
	{
	}
}
