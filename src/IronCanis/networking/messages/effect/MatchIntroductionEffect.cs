namespace IronCanis.networking.messages.effect
{
	/// <summary>
	/// The match opens: the players are introduced.
	/// </summary>
	public class MatchIntroductionEffect
	{
	}
}
