/*
 * Changes scenes from UI events, first reporting each target scene to the screen analytics manager
 * and then calling the Asmodee scene transition manager with the serialized transition type and
 * duration. Only the Lobby goes through RequireOnlineStatus: its first callback shows the scene
 * directly, and its second requests a private access token and shows the scene only when that
 * request reports no error.
 */
using AsmodeeNet.Foundation;
using AsmodeeNet.Foundation.Client;
using AsmodeeNet.UserInterface;
using solnerex.core;
using iron.asmodee.analytics;
using UnityEngine;

namespace iron.scenes
{
	public class ChangeSceneEvents : MonoBehaviour
	{
		[SerializeField]
		AsmodeeNet.Foundation.SceneTransitionManager.TransitionType transitionType =
			AsmodeeNet.Foundation.SceneTransitionManager.TransitionType.FADE_TO_BLACK;
		[SerializeField]
		private float transitionDuration = 1F;

		public void Event_ChangeScene(string newScene)
		{
			// Fire global analytics event
			Finder.FindOrThrow<ScreenDisplayAnalyticsManager>().ChangeScene(newScene);

			if (newScene == SceneNames.Lobby)
			{
				AsmodeeNet.Foundation.CoreApplication.Instance.CommunityHub.RequireOnlineStatus(typeof(AsmodeeNet.UserInterface.InternetConnectionWithScalableServerConnectionRequiredStatus), delegate {
					AsmodeeNet.Foundation.CoreApplication.Instance.SceneTransitionManager
						.DisplayScene(newScene, transitionType, transitionDuration, false); },
					delegate{ AsmodeeNet.Foundation.CoreApplication.Instance.OAuthGate.GetPrivateAccessToken(
							false, error => { if (error == null) 
					{ 
					    AsmodeeNet.Foundation.CoreApplication.Instance.SceneTransitionManager
				    		.DisplayScene(newScene, transitionType, transitionDuration, false); } }); } );							
			}
			else
			{
				AsmodeeNet.Foundation.CoreApplication.Instance.SceneTransitionManager
					.DisplayScene(newScene, transitionType, transitionDuration, false);
			}
		}
	}
}
