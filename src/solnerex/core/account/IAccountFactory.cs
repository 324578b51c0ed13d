namespace solnerex.core.account
{
	/// <summary>
	/// Builds the account data from what a source handed over.
	/// </summary>
	public interface IAccountFactory
	{
		AccountComponent Create(SerializableAccount account);
	}
}
