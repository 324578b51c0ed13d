namespace Canis.utils.ids
{
	/// <summary>
	/// Identifies a game (match) on the server.
	/// </summary>
	public sealed class GameID : TypedID
	{
		public GameID(long id) : base(id)
		{
		}
	}
}
