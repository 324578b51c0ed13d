namespace solnerex.core
{
	/// <summary>
	/// Where accounts come from; Request asks it for them.
	/// </summary>
	public interface IAccountSource
	{
		void Request();
	}
}
