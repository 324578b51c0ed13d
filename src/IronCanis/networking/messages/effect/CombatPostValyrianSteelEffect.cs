namespace IronCanis.networking.messages.effect
{
	/// <summary>
	/// The Valyrian steel blade was used (or not) in the combat.
	/// </summary>
	public class CombatPostValyrianSteelEffect
	{
	}
}
