/*
 * Request carrying the target scene name, endorsed before SceneTransition loads a scene.
 */
using solnerex.core.endorsement;

namespace iron.scenes
{
	public class SceneChangeRequest : Request
	{
		public readonly string Scene;

		public SceneChangeRequest(string scene)
		{
			Scene = scene;
		}
	}
}
