namespace IronCanis.networking.messages.effect
{
	/// <summary>
	/// The combat panel is closed.
	/// </summary>
	public class CombatDismissEffect
	{
	}
}
