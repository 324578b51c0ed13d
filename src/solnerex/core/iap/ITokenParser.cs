using System.Collections.Generic;
using Canis.utils.ids;

namespace solnerex.core.iap
{
	/// <summary>
	/// Reads the signed-in account's token and the products it owns.
	/// </summary>
	public interface ITokenParser
	{
		/// <summary>
		/// The authorization scheme the token is sent under.
		/// </summary>
		string Principal { get; }

		string Token { get; }

		bool IsMissingToken();

		List<ArchetypeID> GetProducts();
	}
}
