namespace Canis.settings
{
	/// <summary>
	/// Formats the stored key of a pref kept per account. This client keeps one local account per
	/// machine, so the key is stored as given.
	/// </summary>
	public class AccountPrefFormatter
	{
		public virtual string Format(string key)
		{
			return key;
		}
	}
}
