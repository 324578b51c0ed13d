using Canis.attributes;
using Canis.utils.ids;
using solnerex.core.match;

namespace IronCanis.match.entities
{
	/// <summary>
	/// A player (seat) of a match as the rules engine holds it.
	/// </summary>
	public class IronPlayer : EntityComponent
	{
		public IronPlayer(EntityID entityID, AccountID owningPlayerID, MutableAttributes attributes) : base(entityID, owningPlayerID, attributes)
		{
		}

		public bool IsAI => GetAttribute(TCAttributes.IsAIPlayer).Value == true;
	}
}
