using solnerex.iap.store;

namespace solnerex.iap.gog
{
	/// <summary>
	/// The GOG store: purchases go to the commerce backend under the game's GOG product id.
	/// </summary>
	public class GoGIAPStoreModel : IAPStoreModel
	{
		public ulong GOGID;

		public override string Purchase(IAPProduct product, string commerceURL, string authorization)
		{
			return Commerce.CommerceBackend.Purchase(commerceURL, authorization, GOGID, product.ArchetypeID.ToString());
		}
	}
}
