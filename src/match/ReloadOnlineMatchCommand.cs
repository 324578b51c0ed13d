/*
 * Reloads an online match by crossfading to a restore scene and then restarting the match as a
 * reconnect. Beforehand it snapshots the current game actions and flags the old match as leaving,
 * reloading and over. The scene-unload handler sets a flag that the coroutine polls, and the
 * scene-load handler swaps the loading text key. The unload handler unsubscribes on its first
 * call, and the load handler unsubscribes only once the restore scene arrives.
 */
using System.Collections;
using Asmodee.Foundation.Runtime;
using Asmodee.Framework;
using iron.animation;
using localization;
using UI.Loading;
using UnityEngine;
using UnityEngine.UI;
using AsmodeeNet.Coroutines;
using AsmodeeNet.Foundation;
using AsmodeeNet.GameServices;
using AsmodeeNet.GameServices.Models;
using AsmodeeNet.GameServices.Purchasing;
using AsmodeeNet.Utils;
using solnerex.core;
using solnerex.core.commands;
using iron.match.commands;
using iron.match.online;
using iron.scenes;
using UnityEngine.SceneManagement;

namespace iron.match {
  public sealed class ReloadOnlineMatchCommand : Command {
    private readonly long gameId;
    private bool sceneUnloaded;

    /// <summary>
    /// This is the default loading-text key; a null or empty constructor argument keeps it.
    /// </summary>
    private string TimeoutKey = "match.reload.timeout";

    public ReloadOnlineMatchCommand(long gameId, string timeoutKey = null) {
      this.gameId = gameId;
      if (!string.IsNullOrEmpty(timeoutKey))
        TimeoutKey = timeoutKey;
    }

    protected override IEnumerator execute() {
      var ironOnlineMatch = Finder.TryFind<IronBaseMatch>();

      // This stays null when no match exists and is passed to StartOnlineMatch as-is.
      Google.Protobuf.Collections.RepeatedField<string> gameActionsSnapshot = null;
      if (ironOnlineMatch != null) {
        var iab = ironOnlineMatch.Match.AsmodeeMatch;
        gameActionsSnapshot = iab.CurrentGameState.GameActions;

        ironOnlineMatch.LeavingPlaymat = true;
        ironOnlineMatch.Match.ReloadingMatch = true;
        ironOnlineMatch.MatchData.SetGameOver();
      }

      // The handlers are attached before DisplayScene so that this transition's unload and load
      // events are not missed.
      CoreApplication.Instance.SceneTransitionManager.SceneDidUnload += reloadMatch;
      CoreApplication.Instance.SceneTransitionManager.SceneDidLoad += sceneLoaded;
      CoreApplication.Instance.SceneTransitionManager.DisplayScene(SceneNames.RestoreGameToFixed, SceneTransitionManager.TransitionType.CrossFade);

      // The loop polls once per frame until reloadMatch sets the flag, with no timeout.
      while (!sceneUnloaded) {
        yield return null;
      }

      CommandUtil.Execute(new StartOnlineMatch(gameId: gameId, isReconnect: true, loadingText: TimeoutKey, gameActionsSnapshot: gameActionsSnapshot));
    }

    private void sceneLoaded(Scene scene) {
      // Loads of other scenes are ignored and leave this handler subscribed.
      if (scene.name == SceneNames.RestoreGameToFixed) {
        CoreApplication.Instance.SceneTransitionManager.SceneDidLoad -= sceneLoaded;
        
        var localizer = GameObject.FindGameObjectWithTag("Loading")?.GetComponent<TMPLocalizer>();
        if (localizer != null) {
          localizer.LocKey = TimeoutKey;
        }
      }
    }

    private void reloadMatch(Scene scene) {
      CoreApplication.Instance.SceneTransitionManager.SceneDidUnload -= reloadMatch;

      sceneUnloaded = true;
    }

  }
}
