using Canis.utils.ids;

namespace solnerex.iap.store
{
	/// <summary>
	/// A product sold in the store.
	/// </summary>
	public class IAPProduct
	{
		public ArchetypeID ArchetypeID;
	}
}
