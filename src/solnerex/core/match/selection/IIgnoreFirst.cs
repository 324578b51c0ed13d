namespace solnerex.core.match.selection
{
	/// <summary>
	/// A node whose first step is picked on the player's behalf.
	/// </summary>
	public interface IIgnoreFirst
	{
		bool IgnoreFirst { get; }
	}
}
