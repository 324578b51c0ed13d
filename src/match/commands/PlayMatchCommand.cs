/*
 * Runs a match from loading to teardown. It crossfades to the restore scene, optionally sets the
 * loading label, waits for the match data to initialise, switches to the playmat, waits for the
 * scene-load callback and then starts the match. Online matches listen for network changes while
 * play lasts. The command waits until the match is over or the player quits from the offline
 * prompt, then unsubscribes, clears selection and destroys the match object. Unless the match is
 * being restored or reloaded, it finally crossfades back to the landing scene.
 */
using System;
using System.Collections;
using AsmodeeNet.Foundation;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.data.composition;
using solnerex.core.settings.playerPrefs;
using gamelib.match.commands;
using iron.asmodee.analytics;
using iron.chat;
using iron.client.prompt;
using iron.client.prompt.commands;
using iron.match.audio;
using iron.match.selection;
using Canis.match.viewmodel;
using iron.prompt.data;
using iron.client.prompt.prompts;
using iron.prefs;
using iron.scenes;
using iron.utils.texts.localization;
using IronCanis.match;
using IronCanis.networking.client;
using UnityEngine;
using UnityEngine.SceneManagement;

using localization;

namespace iron.match.commands {
	/// <summary>
	/// Play match command
	/// Command used to play a match.
	/// </summary>
	public class PlayMatchCommand : Command {
		private readonly IronBaseMatch ironMatch;
		private readonly GameObject matchObject;
		private readonly string loadingText;
		/// <summary>
		/// Set by onSceneLoaded and polled by execute to know the playmat has loaded.
		/// </summary>
		private bool sceneDidLoad;
		/// <summary>
		/// Non-null only while the network-issue prompt is open.
		/// </summary>
		private GenericPrompt offlinePrompt;
		/// <summary>
		/// Set by the offline prompt's button; it ends the play loop early, and the same cleanup as
		/// a finished match follows.
		/// </summary>
		private bool forceQuit;
		private const float TransitionDuration = 0.2f;

		public PlayMatchCommand(IronBaseMatch ironMatch, GameObject matchObject = null, string loadingText = null) {
			this.ironMatch = ironMatch;
			this.matchObject = matchObject ?? ironMatch.gameObject;
			this.loadingText = loadingText;
		}

		protected override System.Collections.IEnumerator execute() {
			CommandUtil.Execute(new UnmuteSummonAudioAfterDelay());
			var sceneTransitionManager = CoreApplication.Instance.SceneTransitionManager;
			sceneTransitionManager.DisplayScene(SceneNames.RestoreGameToFixed,
				SceneTransitionManager.TransitionType.CROSSFADE,
				TransitionDuration,
				true);

			// Waits for the crossfade to finish before touching the loading label in the new
			// scene.
			while (sceneTransitionManager.IsTransitioning) {
				yield return null;
			}
			
			if (!string.IsNullOrEmpty(loadingText)) {
				var loadingObject = GameObject.FindGameObjectWithTag("Loading");
				var loadingLocalizer = loadingObject?.GetComponent<TMPLocalizer>();
				
				if (loadingLocalizer != null) {
					loadingLocalizer.LocKey = this.loadingText;
				}
			}

			// Wait for match to be initialized
			while (!ironMatch.MatchData.Initialized) {
				yield return null;
			}

			// Fade to gameplay
			sceneTransitionManager.SceneDidLoad += onSceneLoaded;
			CoreApplication.Instance.SceneTransitionManager.DisplayScene(
				SceneNames.Playmat,
				default(SceneTransitionManager.TransitionType),
				TransitionDuration
			);
			Finder.FindOrThrow<ScreenDisplayAnalyticsManager>().ChangeScene(SceneNames.Playmat);

			// Wait for scene to load before starting the match
			while (!sceneDidLoad) {
				yield return null;
			}

			// Start playing
			var playIntroSequence = ironMatch.Match.FeastForCrows && Prefs.PlayingIntroSequence;
			var playmatHud = Finder.FindOrThrow<ui.PlayerHudController>();
			// The HUD starts visible only for reconnects or when the intro sequence will play.
			playmatHud.SetHudVisibility(ironMatch.IsReconnect || playIntroSequence);
			yield return ironMatch.StartMatch();

			if (ironMatch.IsOnline) {
				CoreApplication.Instance.CommunityHub.networkReachabilityDidChange += onNetworkReachabilityChanged;
			}

			// A prompt queued in prefs is shown once and then cleared so it does not repeat in the
			// next match.
			var queuedPrompt = Prefs.QueuedPlaymatPrompt.Get();
			if (!string.IsNullOrEmpty(queuedPrompt)) {
				CommandUtil.Execute(new ShowOkPrompt(queuedPrompt));
				Prefs.QueuedPlaymatPrompt.Set(String.Empty);
			}

			// Wait for game to end or for User to quit
			while (!ironMatch.MatchData.GameOver && !forceQuit) {
				yield return null;
			}

			if (ironMatch.IsOnline) {
				CoreApplication.Instance.CommunityHub.networkReachabilityDidChange -= onNetworkReachabilityChanged;
			}
			AllianceMessenger.Cleanup();

			// Cleanup
			Finder.FindOrThrow<SelectionProvider>().Reset();
			UnityEngine.Object.Destroy(matchObject);

			// If we are resetting the game, SkipToResults will get hit after unload
			var restoreGameAttr = ironMatch.MatchData.AnimationEntities.Playmat
				.GetAttribute(IronCanis.data.attributes.IronAttributes.Restore).Value;
			// A missing Restore attribute counts as false.
			if (!(restoreGameAttr ?? false) && !ironMatch.Match.ReloadingMatch) {
				sceneTransitionManager.DisplayScene(SceneNames.RestoreGameToFixed,
					SceneTransitionManager.TransitionType.CROSSFADE,
					TransitionDuration,
					false);

				// Must wait, we can't display another animation until this one is done
				while (sceneTransitionManager.IsTransitioning) {
					yield return null;
				}

				CoreApplication.Instance.SceneTransitionManager.DisplayScene(
					SceneNames.Landing,
					SceneTransitionManager.TransitionType.CROSSFADE_POP,
					1
				);
				Finder.FindOrThrow<ScreenDisplayAnalyticsManager>().ChangeScene(SceneNames.Landing);
			}
		}

		/// <summary>
		/// Unsubscribes itself, so only the first load after subscription sets the flag.
		/// </summary>
		private void onSceneLoaded(Scene scene) {
			sceneDidLoad = true;
			CoreApplication.Instance.SceneTransitionManager.SceneDidLoad -= onSceneLoaded;
		}

		/// <summary>
		/// Going offline with no prompt open shows the prompt. Every other change resolves the open
		/// prompt, if any, with -1 and forgets it, so the next loss of connection can show a fresh
		/// one.
		/// </summary>
		private void onNetworkReachabilityChanged(bool online) {
			if (!online && offlinePrompt == null) {
				this.showOfflinePrompt();
			} else {
				if (offlinePrompt != null) {
					offlinePrompt.Resolve(-1);
					offlinePrompt = null;
				}
			}
		}

		private void showOfflinePrompt() {
			var buttonReturn = new PromptButton("prompts.button.returnToMainMenu", () => forceQuit = true);
			var data = new GenericPromptData("prompts.pvp.networkIssue", new[] {buttonReturn});
			var prompt = new GenericPrompt(new DataComposition(data), "GenericPrompt");
			CommandUtil.Execute(new DisplayIronPrompt(IronModalScope.Dialog, prompt));
			offlinePrompt = prompt;
		}
	}
}
