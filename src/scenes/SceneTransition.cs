/*
 * Command that loads a scene by name, normally after asking the SceneChangeEndorser whether the
 * change is allowed; a forced transition skips that check. While the load is under way, the
 * command subscribes itself to the endorser as a handler, so any other scene change request
 * endorsed in the meantime is denied and logged.
 */
using System.Collections;
using UnityEngine;
using solnerex.core.commands;
using solnerex.core.data.event_queue;
using solnerex.core.endorsement;
using solnerex.core;
using UnityEngine.SceneManagement;

using iron.localization;
using iron.match;
using iron.match.events;
using iron.state;

namespace iron.scenes
{
	public class SceneTransition :
			Command,
			IRequestHandler<SceneChangeRequest>
	{
		private readonly string sceneName;
		private readonly bool forced;

		public SceneTransition(string sceneName, bool forced)
		{
			this.sceneName = sceneName;
			this.forced = forced;
		}

		protected override IEnumerator execute()
		{
			var endorser = Finder.FindOrThrow<SceneChangeEndorser>();

			var approved = false;
			if (forced)
			{
				approved = true;
			}
			else
			{
				var request = new SceneChangeRequest(sceneName);

				yield return endorser.Endorse(request);

				approved = !request.Denied;
			}

			if (approved)
			{
				// Block additional scene change requests until transition is complete
				endorser.Subscribe(this);

				SceneManager.LoadScene(sceneName);

				// Waits one frame after LoadScene, which finishes loading on the next frame,
				// before lifting the block.
				yield return null;

				if (endorser != null)
				{
					endorser.Unsubscribe(this);
				}
			}
		}

		IEnumerator IRequestHandler<SceneChangeRequest>.Handle(SceneChangeRequest request)
		{
			request.Deny();

			Debug.LogWarningFormat("Ignoring change request to {0} while transitioning to {1}",
					request.Scene, sceneName);

			yield break;
		}
	}
}
