using System.Collections.Generic;
using solnerex.iap.store;

namespace solnerex.core.iap
{
	/// <summary>
	/// Turns a store catalog into the products on sale.
	/// </summary>
	public interface IIAPProductProvider
	{
		List<IAPProduct> LoadProducts(string catalog);
	}
}
