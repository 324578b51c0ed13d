namespace IronCanis.networking.messages.effect
{
	/// <summary>
	/// A combat begins: the armies are shown.
	/// </summary>
	public class CombatInitiatedEffect
	{
	}
}
