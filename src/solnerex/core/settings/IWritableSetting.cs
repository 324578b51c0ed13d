namespace solnerex.core.settings
{
	/// <summary>
	/// A stored value that can be read and written; Version goes up with each write.
	/// </summary>
	public interface IWritableSetting<T>
	{
		ulong Version { get; }

		T Get();

		void Set(T value);
	}
}
