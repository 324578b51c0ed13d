/*
 * Leaves the current match as a command. It stores the menu state to return to, marks the match
 * over, drops the playmat curtain and gathers the results for analytics. On a forfeit it reports a
 * resignation and then either forfeits the online match or deletes the stored game state.
 * Otherwise it reports the match as stopped. The coroutine finishes in a single step.
 */
using System.Collections;
using System.Collections.Generic;
using Asmodee.UI.MVC;
using Canis.attributes;
using Canis.Scenes;
using Canis.utils.ids;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.Tutorial;
using iron.animation;
using iron.asmodee.analytics;
using iron.attributes;
using iron.commands.common;
using IronCanis.match;
using IronCanis.networking.messages;
using iron.match.animation;
using iron.match.deck;
using iron.match.online;
using iron.match.selection;
using iron.prefs;
using iron.scenes;
using iron.sounds;
using iron.ui.animations;
using iron.unity3d.attributes;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace iron.match {
  public sealed class LeaveGameCommand : Command {
    private readonly bool forfeited;
    private readonly bool alreadyForfeited;

    public LeaveGameCommand(bool forfeited, bool alreadyForfeited = false) {
      this.forfeited = forfeited;
      this.alreadyForfeited = alreadyForfeited;
    }

    protected override IEnumerator execute() {
      IronBaseMatch ironMatch = Finder.FindOrThrow<IronBaseMatch>();
      // This runs before anything else, so the preference is written even if a later step throws.
      setMainMenuAnimatorState(ironMatch);

      ironMatch.MatchData.SetGameOver();

      var playmatCurtain = Finder.FindOrThrow<PlaymatCurtain>();
      playmatCurtain.DropCurtain();

      if (ironMatch.IsTutorial) {
        Finder.FindOrThrow<TutorialAnalyticsManager>().QuitTutorial();
      }

      ironMatch.LeavingPlaymat = true;

      MatchResults results = ironMatch.Match.GetMatchResults();
      PlayerResults localPlayer = ironMatch.GetLocalPlayerFromResults(results.players);
      // When no local player is found in the results, myAccountID becomes null.
      AccountID myAccountID = localPlayer?.accountID;

      Dictionary<string, int> playerData = new Dictionary<string, int>();
      foreach (PlayerResults player in results.players) {
        // Keys are house names and values are castle counts; Dictionary.Add throws if two players
        // share a house.
        playerData.Add(player.house.ToString(), player.castles);
      }
      
      if (forfeited) {
        // The placement argument is a one-based index into the results list: a local player at
        // index 2 reports 3.
        Finder.FindOrThrow<MatchAnalyticsManager>().MatchComplete(
          (IronMatchInitData)ironMatch.Match.matchInitData,
          "resign",
          false,
          ironMatch.Match.Playmat.GetAttributeValue<int>(TCAttributes.OnTurn, 0),
          localPlayer.castles,
          playerData,
          1 + results.players.FirstIndexOf((p) => p.accountID == myAccountID),
          ironMatch.Match.TurnOrderedPlayers
        );
        // Only an online match that is not already forfeited sends a forfeit. Offline matches, and
        // online ones flagged alreadyForfeited, delete the stored game state instead.
        if (ironMatch is IronOnlineMatch onlineMatch && !alreadyForfeited)
          onlineMatch.Forfeit();
        else {
          ironMatch.Match.DeleteGameState();
        }
      } else {
        Finder.FindOrThrow<MatchAnalyticsManager>().MatchStopped(
          (IronMatchInitData)ironMatch.Match.matchInitData,
          "stopped",
          ironMatch.Match.Playmat.GetAttributeValue<int>(TCAttributes.OnTurn, 0),
          localPlayer.castles,
          playerData,
          ironMatch.Match.TurnOrderedPlayers
        );
      }
      yield break;
    }

    /// <summary>
    /// Tutorial is checked before campaign, and matches of any other kind leave the stored
    /// preference unchanged.
    /// </summary>
    private static void setMainMenuAnimatorState(IronBaseMatch ironMatch) {
      if (ironMatch.Match.IsTutorial) {
        Prefs.LastMenuAnimatorState.Set(nameof(MenuAnimationController.MainMenuAnimatorState.TutorialOn));
      } else if (ironMatch.Match.IsCampaign) {
        Prefs.LastMenuAnimatorState.Set(nameof(MenuAnimationController.MainMenuAnimatorState.CampaignOn));
      }
    }

  }
}
