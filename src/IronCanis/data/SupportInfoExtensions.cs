using System.Collections.Generic;
using System.Linq;
using Canis.utils.ids;

namespace IronCanis.data
{
	/// <summary>
	/// What a side of a combat is lent by its supports.
	/// </summary>
	public static class SupportInfoExtensions
	{
		/// <summary>
		/// The strength all the supports lend together.
		/// </summary>
		public static int TotalSupportAmount(this List<SupportInfo> supports)
		{
			return supports.Sum(support => support.supportAmt);
		}

		/// <summary>
		/// The players who lent support, each once.
		/// </summary>
		public static List<AccountID> SupportPlayers(this List<SupportInfo> supports)
		{
			return supports.Select(support => support.player).Distinct().ToList();
		}
	}
}
