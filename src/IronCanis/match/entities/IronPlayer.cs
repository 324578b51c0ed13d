using System.Collections.Generic;
using System.Linq;
using Canis.attributes;
using IronCanis.data;
using IronCanis.data.attributes;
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

		/// <summary>
		/// The land and sea areas of the board that the player's house controls.
		/// </summary>
		public IEnumerable<EntityComponent> GetControlledNodes() => controlled(IronTypes.Land, IronTypes.Sea);

		/// <summary>
		/// The ports of the board that the player's house controls.
		/// </summary>
		public IEnumerable<EntityComponent> GetControlledPorts() => controlled(IronTypes.Port);

		private IEnumerable<EntityComponent> controlled(params IronTypes[] types)
		{
			var house = GetAttribute(IronAttributes.House).Value;
			EntityComponent board = this;
			while (board.Parent != null)
			{
				board = board.Parent;
			}
			return descendants(board).Where(e => types.Contains(e.GetAttributeValue(IronAttributes.IronType, IronTypes.None))
				&& e.GetAttribute(IronAttributes.House).Value == house).ToList();
		}

		private static IEnumerable<EntityComponent> descendants(EntityComponent entity) =>
			entity.Children.SelectMany(child => descendants(child).Prepend(child));
	}
}
