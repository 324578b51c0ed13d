namespace solnerex.core.sqlite
{
	/// <summary>
	/// Where a database lives and which schema it holds. A prebuilt copy, when given, seeds the
	/// database the first time.
	/// </summary>
	public interface IDatabaseConfig
	{
		int SchemaVersion { get; }
		string DbPath { get; }
		string PrebuiltPath { get; }
		string PrebuiltVersion { get; }
	}
}
