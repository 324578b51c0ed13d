using solnerex.core.data.composition;

namespace solnerex.iap.store
{
	/// <summary>
	/// The product a panel shows.
	/// </summary>
	public class IAPProductDataComponent : VersionedDataComponent
	{
		public readonly IAPProduct product;

		public IAPProductDataComponent(IAPProduct product)
		{
			this.product = product;
		}
	}
}
