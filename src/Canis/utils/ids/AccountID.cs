namespace Canis.utils.ids
{
	/// <summary>
	/// Identifies a player's account.
	/// </summary>
	public sealed class AccountID : TypedID
	{
		public static readonly AccountID Empty = new AccountID(0);

		public AccountID() : base(0)
		{
		}

		public AccountID(long id) : base(id)
		{
		}
	}
}
