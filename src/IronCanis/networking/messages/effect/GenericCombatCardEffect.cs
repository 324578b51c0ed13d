using Canis.utils.ids;

namespace IronCanis.networking.messages.effect
{
	/// <summary>
	/// A combat card takes effect.
	/// </summary>
	public class GenericCombatCardEffect
	{
		public EntityID entityID;
	}
}
