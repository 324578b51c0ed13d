namespace solnerex.core.Unity.SOLNEREX
{
	/// <summary>
	/// The engine's application folders.
	/// </summary>
	public static class SOLNEREXApplication
	{
		public static string persistentDataPath => UnityEngine.Application.persistentDataPath;
		public static string dataPath => UnityEngine.Application.dataPath;
	}
}
