using solnerex.core.data.composition;

namespace solnerex.core.account
{
	/// <summary>
	/// An account held as data.
	/// </summary>
	public class AccountComponent : DataComponent
	{
		public readonly SerializableAccount Account;

		public AccountComponent(SerializableAccount account)
		{
			Account = account;
		}
	}
}
