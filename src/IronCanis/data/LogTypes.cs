namespace IronCanis.data
{
	/// <summary>
	/// Kinds of game log entries.
	/// </summary>
	public enum LogTypes
	{
		Public,
		Private,
		PublicAnnouncement,
		PublicType,
		ActionType,
		ServiceMessage,
		WhoHasPriority,
	}
}
