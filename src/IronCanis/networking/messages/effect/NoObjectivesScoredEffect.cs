namespace IronCanis.networking.messages.effect
{
	/// <summary>
	/// No player scored an objective this round.
	/// </summary>
	public class NoObjectivesScoredEffect
	{
	}
}
