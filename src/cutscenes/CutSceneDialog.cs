/*
 * Adds nothing, so the inherited Play returns null and only the delays run.
 */
using solnerex.core.commands;
using iron.match.commands;

namespace cutscenes
{
	public class CutSceneDialog : CutSceneAction
	{
	}
}
