namespace IronCanis.data
{
	/// <summary>
	/// Kinds of game log entries. Names that the code spells two ways stand for one value.
	/// </summary>
	public enum LogTypes
	{
		Public,
		PublicType = Public,
		Private,
		ActionType = Private,
		PublicAnnouncement,
		ServiceMessage,
		WhoHasPriority,
	}
}
