namespace Canis.utils.localization
{
	/// <summary>
	/// A text key with its arguments, shown in the loaded locale.
	/// </summary>
	public class LocalizedString
	{
		private readonly string key;
		private readonly object[] args;

		public LocalizedString(string key, params object[] args)
		{
			this.key = key;
			this.args = args;
		}

		public string DisplayText => L.LT(key, args);
	}
}
