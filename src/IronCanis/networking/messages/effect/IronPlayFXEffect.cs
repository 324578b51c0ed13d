using Canis.utils.ids;
using Canis.utils.localization;

namespace IronCanis.networking.messages.effect
{
	/// <summary>
	/// An effect (FX) is played at an anchor, an entity or a player, with an optional text.
	/// </summary>
	public class IronPlayFXEffect
	{
		public string FX;
		public string Anchor;
		public EntityID LocationID = EntityID.Empty;
		public EntityID PlayerID = EntityID.Empty;
		public bool ShouldBlock;
		public LocalizableText Text;
	}
}
