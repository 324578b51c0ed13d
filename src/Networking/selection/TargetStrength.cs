namespace Networking.selection
{
	/// <summary>
	/// How strongly a target is hinted to the player.
	/// </summary>
	public enum TargetStrength
	{
		DEFAULT,
		Weak,
		Strong,
		TYPE_MATCH,
		MOVE,
		MOVE_RESTRICTED_WITH_SUPPLY,
		RAID_TARGET,
		ANOTHER_PLAYERS_STRENGTH,
	}
}
