namespace IronCanis.networking.messages.effect
{
	/// <summary>
	/// Both house cards of the combat are revealed.
	/// </summary>
	public class CombatPostCardsEffect
	{
	}
}
