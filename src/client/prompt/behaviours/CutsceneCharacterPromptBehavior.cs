/*
 * Cutscene behaviour whose empty initialize skips all of the base cutscene setup.
 */
using solnerex.core.ui;

namespace iron.client.prompt.behaviours
{
	public class CutsceneCharacterPromptBehavior : CutscenePromptBehavior
	{
		protected override void initialize()
		{
            //Left intentionally blank
		}
	}
}
