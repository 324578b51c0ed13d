// Stand-in for the rules engine's action that has the client play a cutscene (Canis.actions): the key, kept, not run.
namespace Canis.actions
{
	public class ShowCutSceneAction : Action
	{
		public readonly string CutSceneKey;

		public ShowCutSceneAction(Match match, string cutSceneKey)
		{
			CutSceneKey = cutSceneKey;
		}
	}
}
