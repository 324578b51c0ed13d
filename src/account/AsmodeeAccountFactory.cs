using solnerex.core.account;
using solnerex.core.data;
using solnerex.core.data.composition;

namespace iron.account
{
	public class AsmodeeAccountFactory : IAccountFactory
	{
		public AccountComponent Create(SerializableAccount account)
		{
			// create the account component
			var accountComponent = new AccountComponent(account);

			// add all the necessary data to the use bag
			var userBag = new DataComposition(1);
			// The bag is local and not returned. Only the component leaves this method.
			userBag.Add(accountComponent);

			// return the account component
			return accountComponent;
		}
	}
}
