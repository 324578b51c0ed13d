using System.Collections.Generic;
using System.Linq;
using Canis.attributes;
using Canis.utils.ids;
using IronCanis.data;
using IronCanis.data.attributes;
using solnerex.core.match;

namespace IronCanis.match.entities
{
	/// <summary>
	/// The board (root entity) of a match as the rules engine holds it.
	/// </summary>
	public class IronPlaymat : EntityComponent
	{
		public IronPlaymat(EntityID entityID, AccountID owningPlayerID, MutableAttributes attributes) : base(entityID, owningPlayerID, attributes)
		{
		}

		public bool HasGarrison(EntityComponent region)
		{
			return region.Children.Any(child => child.GetAttributeValue(IronAttributes.IronType, (IronTypes?)null) == IronTypes.Garrison);
		}

		/// <summary>
		/// The house's position on the fiefdom track (0 holds the Valyrian steel blade), -1 when absent.
		/// </summary>
		public int GetFiefdomIndex(FamilyHouses house)
		{
			return GetAttributeValue(IronAttributes.FiefdomTrack, new List<FamilyHouses>()).IndexOf(house);
		}
	}
}
