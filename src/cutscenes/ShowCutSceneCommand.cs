/*
 * Plays a cutscene through the scene's CutSceneManager only if the bool preference stored under
 * its key was not already set, and marks that preference as set before playback starts. If the
 * preference lookup throws, the cutscene still plays. The inner command returned by PlayCutScene
 * is stepped through inline, and Blocking follows that command once it exists.
 */
using System;
using System.Collections;

using Canis.messages;

using solnerex.core;
using solnerex.core.commands;
using solnerex.core.match.commands;
using solnerex.core.settings.playerPrefs.definitions;

using iron.match.commands;

namespace cutscenes
{
	public class ShowCutSceneCommand : IronMatchCommand
	{
		private string cutSceneKey;
		private IronMatchCommand command;


		[MessageCommandConstructor]
		public ShowCutSceneCommand(ShowCutScene action)
		{
			cutSceneKey = action.CutSceneKey;
		}


		public ShowCutSceneCommand(string cutSceneKey)
		{
			this.cutSceneKey = cutSceneKey;
		}


		protected override IEnumerator execute()
		{
			CutSceneManager csm = Finder.FindOrThrow<CutSceneManager>();

			if (cutSceneKey != null)
			{
				// Starts true so that any failure reading or writing the preference below still
				// lets the cutscene play.
				bool fullyWatched = true;
				try
				{
					BoolPrefDefinition seenCutsceneDef = PrefsManager.GetConfig<BoolPrefDefinition>(cutSceneKey);
					bool watched = seenCutsceneDef.Get().Get();
					fullyWatched = !watched;
					seenCutsceneDef.Set(true);
				}
				catch (Exception)
				{
				}

				// With the preference already true this is false and nothing plays.
				if (fullyWatched)
				{
					command = csm.PlayCutScene(cutSceneKey);
					if (command == null) yield break;
					while (command.MoveNext())
					{
						yield return command.Current;
					}
				}
			}
		}


		public override bool Blocking
		{
			// Reads false before execution has created the inner command, and also when
			// PlayCutScene returned null.
			get { return command != null && command.Blocking; }
		}
	}
}
