namespace IronCanis.rulesEngine
{
	/// <summary>
	/// The rules engine a game is played with, as the lobby server records it.
	/// </summary>
	public enum RulesEngineVersion
	{
		SOLNEREX = 1
	}
}
