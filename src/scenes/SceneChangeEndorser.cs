/*
 * Endorser typed to SceneChangeRequest, which SceneTransition uses to check and block scene loads.
 */
using solnerex.core.endorsement;

namespace iron.scenes
{
	public class SceneChangeEndorser : SubscribableEndorser<SceneChangeRequest>
	{
	}
}
