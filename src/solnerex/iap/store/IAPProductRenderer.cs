using solnerex.core;
using solnerex.core.commands;

namespace solnerex.iap.store
{
	/// <summary>
	/// A product panel: buys the product it shows.
	/// </summary>
	public class IAPProductRenderer : Subscriber<IAPProductDataComponent>
	{
		/// <summary>
		/// Asks the store to buy the product; runs onFailure when the store does not sell it.
		/// </summary>
		public void TryPurchase(Command onFailure)
		{
			CommandUtil.Execute(Finder.FindOrThrow<IAPStoreBehaviour>().Purchase(model.product).ThenMaybe(null).OrElse(() => CommandUtil.Execute(onFailure)));
		}
	}
}
