/*
 * Sends a SCREEN_DISPLAY analytics event whenever a scene changes, a dialog opens or a dialog
 * closes, first refreshing karma, Elo rating and owned-DLC properties when a player is
 * authenticated. ChangeScene records the scene in a static field so that CloseDialog can report
 * that scene as displayed again. Errors are caught and only logged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using AsmodeeNet.Analytics;
using AsmodeeNet.Foundation;
using com.daysofwonder;
using iron.iap;

namespace iron.asmodee.analytics
{
	
	public class ScreenDisplayAnalyticsManager : MonoBehaviour {
		
		#region Private Members

		/// <summary>
		/// Static, so every instance of this component shares it; only ChangeScene writes it.
		/// </summary>
		private static string currentScene = "";

		#endregion

		#region Private Methods

		/// <summary>
		/// Maps the three known scene names to analytics names and passes any other name, dialog
		/// names included, through unchanged, e.g. "Lobby" becomes "lobby" while "Settings" stays
		/// "Settings".
		/// </summary>
		private string getAnalyticsName(string sceneName) {
			switch (sceneName) {
				case "Landing":
					return "title";
				case "Lobby" :
					return "lobby";
				case "Playmat":
					return "ingame";
				default :
					return sceneName;
			}
		}

		#endregion

		#region Public Methods

		public void ChangeScene (string newScene)
		{
			try {
				Debug.Log("ChangeScene(" + newScene + ")");
				var coreAuthenticatedPlayer = CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.AuthenticatedPlayer;
				if (coreAuthenticatedPlayer != null) {
					CoreApplication.Instance.AnalyticsManager.SetKarma(coreAuthenticatedPlayer.Karma);
					CoreApplication.Instance.AnalyticsManager.SetEloRating((int)coreAuthenticatedPlayer.RankScore);
					CoreApplication.Instance.AnalyticsManager.SetUserProperties(IronProducts.GetAnalyticsDlcOwned());
				} 
				currentScene = newScene;
				var dict = new Dictionary<string, object>
				{
                	{ "name", getAnalyticsName(newScene) }
            	};
				CoreApplication.Instance.AnalyticsManager.LogEvent("SCREEN_DISPLAY", dict);
			} catch (Exception e) {
				Debug.LogWarning(string.Format("Caught error trying to log ChangeScene Analytics: {0}", e));
			}
		}

		/// <summary>
		/// Leaves currentScene untouched, so a later CloseDialog reports the scene that was active
		/// before the dialog opened.
		/// </summary>
		public void ShowDialog (string dialog)
		{
			try {
				Debug.Log("ShowDialog(" + dialog + ", " + currentScene + ")");
				var coreAuthenticatedPlayer = CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.AuthenticatedPlayer;
				if (coreAuthenticatedPlayer != null) {
					CoreApplication.Instance.AnalyticsManager.SetKarma(coreAuthenticatedPlayer.Karma);
					CoreApplication.Instance.AnalyticsManager.SetEloRating((int)coreAuthenticatedPlayer.RankScore);
					CoreApplication.Instance.AnalyticsManager.SetUserProperties(IronProducts.GetAnalyticsDlcOwned());
				} 
				var dict = new Dictionary<string, object>
				{
                	{ "name", getAnalyticsName(dialog) }
            	};
				CoreApplication.Instance.AnalyticsManager.LogEvent("SCREEN_DISPLAY", dict);
			} catch (Exception e) {
				Debug.LogWarning(string.Format("Caught error trying to log ShowDialog Analytics: {0}", e));
			}
		}

		/// <summary>
		/// Closing a dialog is logged as the recorded scene being displayed again.
		/// </summary>
		public void CloseDialog ()
		{
			try {
				Debug.Log("CloseDialog(" + currentScene + ")");
				var coreAuthenticatedPlayer = CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.AuthenticatedPlayer;
				if (coreAuthenticatedPlayer != null) {
					CoreApplication.Instance.AnalyticsManager.SetKarma(coreAuthenticatedPlayer.Karma);
					CoreApplication.Instance.AnalyticsManager.SetEloRating((int)coreAuthenticatedPlayer.RankScore);
					CoreApplication.Instance.AnalyticsManager.SetUserProperties(IronProducts.GetAnalyticsDlcOwned());
				} 
				var dict = new Dictionary<string, object>
				{
                	{ "name", getAnalyticsName(currentScene) }
            	};
				CoreApplication.Instance.AnalyticsManager.LogEvent("SCREEN_DISPLAY", dict);
			} catch (Exception e) {
				Debug.LogWarning(string.Format("Caught error trying to log CloseDialog Analytics: {0}", e));
			}
		}
		#endregion
	}
}
