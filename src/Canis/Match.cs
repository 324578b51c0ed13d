namespace Canis
{
	/// <summary>
	/// A match run by the rules engine, with the data it was started with.
	/// </summary>
	public abstract class Match
	{
		public MatchInitData matchInitData;

		public abstract solnerex.core.match.EntityComponent Playmat { get; }
	}
}
