namespace Canis.messages
{
	/// <summary>
	/// The rules engine asks the client to play the cutscene of this key.
	/// </summary>
	public class ShowCutScene : GameMessage
	{
		public string CutSceneKey;
	}
}
