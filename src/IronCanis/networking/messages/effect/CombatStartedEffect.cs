namespace IronCanis.networking.messages.effect
{
	/// <summary>
	/// The combat's sides are set.
	/// </summary>
	public class CombatStartedEffect
	{
	}
}
