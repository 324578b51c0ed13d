using System;
using System.Collections;
using solnerex.core.commands;

namespace solnerex.iap.store
{
	/// <summary>
	/// Reads again what the signed-in account owns; fails when signed out.
	/// </summary>
	public class IAPRestorePurchasesCommand : MaybeCommand
	{
		private readonly IAPStoreModel storeModel;

		public string error;

		public IAPRestorePurchasesCommand(IAPStoreModel storeModel)
		{
			this.storeModel = storeModel;
		}

		protected override IEnumerator execute()
		{
			if (storeModel?.Authorization == null)
			{
				IAPStoreModel.LogStatic("restore: not signed in");
				yield break;
			}
			try
			{
				storeModel.RefreshOwnedProducts();
				Succeeded = true;
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}
	}
}
