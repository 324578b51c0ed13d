namespace solnerex.core.account
{
	/// <summary>
	/// An account as a source hands it over.
	/// </summary>
	public class SerializableAccount
	{
	}
}
