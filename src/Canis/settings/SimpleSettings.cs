namespace Canis.settings
{
	/// <summary>
	/// Settings shared by every pref definition.
	/// </summary>
	public static class SimpleSettings
	{
		/// <summary>
		/// Turns an account pref's key into the key stored for the current account.
		/// </summary>
		public static AccountPrefFormatter AccountPrefFormatter = new AccountPrefFormatter();
	}
}
