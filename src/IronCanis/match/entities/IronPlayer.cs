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

		/// <summary>
		/// The account the seat is played from.
		/// </summary>
		public AccountID AccountID => OwningPlayerID;

		/// <summary>
		/// How analytics names the seat: an AI as "ai", a human online by account id, else as "human".
		/// </summary>
		public string AnalyticsName(bool isOnline) => IsAI ? "ai" : isOnline ? AccountID._ID.ToString() : "human";
	}
}
