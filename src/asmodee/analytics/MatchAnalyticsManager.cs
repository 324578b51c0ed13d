/*
 * Turns a match's init data and player list into the analytics events sent when a match starts and
 * when it ends, either completed with a result or stopped without one. Each public method works
 * out the game mode from string options on the init data and builds an extra-parameters dictionary
 * that includes a JSON map from each player's house to their analytics name. When a player is
 * authenticated, it also refreshes karma, Elo rating and owned-DLC user properties, then logs the
 * event. Each public method wraps its work in a try block, so a failure only logs a warning and
 * never reaches the caller.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;
using AsmodeeNet.Foundation;
using AsmodeeNet.Analytics;
using com.daysofwonder;
using IronCanis.match.entities;
using IronCanis.match;
using IronCanis.data;
using IronCanis.data.attributes;
using Canis.attributes;
using AsmodeeNet.Analytics.MATCH_START;
using AsmodeeNet.Analytics.MATCH_STOP;
using Canis.utils;
using Canis.utils.ids;
using Canis.json;
using iron.iap;

namespace iron.asmodee.analytics
{
	
	/// <summary>
	/// Holds no fields, so each call depends only on its arguments and the shared CoreApplication
	/// services.
	/// </summary>
	public class MatchAnalyticsManager : MonoBehaviour {
		
		#region Private Methods

		/// <summary>
		/// These option checks compare case-sensitively against "True", so a stored "true" counts
		/// as false, and a missing option falls back to a default that never matches.
		/// </summary>
		private bool isTutorial(IronMatchInitData matchInitData)
		{
			return matchInitData.ValueForOption("isTutorial", "false") == "True";
		}

		private bool isPassAndPlay(IronMatchInitData matchInitData)
		{
			return matchInitData.ValueForOption("isPassAndPlay", "false") == "True";
		}

		/// <summary>
		/// bool.TrueString is "True", so this check behaves like the others despite its empty
		/// default.
		/// </summary>
		private bool isSolo(IronMatchInitData matchInitData)
		{
			return matchInitData.ValueForOption("Skirmish", "") == bool.TrueString;
		}

		private bool isChallenge(IronMatchInitData matchInitData)
		{
			return matchInitData.ValueForOption("isCampaign", "false") == "True";
		}

		private bool isLive(IronMatchInitData matchInitData)
		{
			return matchInitData.ValueForOption("matchType", "") == "Live";
		}

		// Add the right game mode  -  "online | tutorial | solo | passandplay | challenges")
		private string getGameMode(IronMatchInitData matchInitData) {
			// The checks run in a fixed priority: a match flagged both tutorial and solo reports
			// "tutorial", and a solo challenge reports "challenges". Only a match with none of the
			// four flags falls through to "online".
			if (isTutorial(matchInitData)) {
				return "tutorial";
			} else if (isChallenge(matchInitData)) {
				return "challenges";
			} else if (isSolo(matchInitData)) { 
				return "solo";
			} else if (isPassAndPlay(matchInitData)) { 
				return "passandplay";
			} else { // default to online
				return "online";
			}
		}

		private string[] getActivtedDLC(IronMatchInitData matchInitData) {
			return new string[] {};
		}

		#endregion

		#region Public Methods

		public void MatchStart (IronMatchInitData matchInitData, ReadOnlyCollection<IronPlayer> orderedPlayers, AccountID myAccountID, AccountID otherMyAccountID) {
			// Any exception below, such as a repeated house key or an unparsable option, is caught
			// at the end and only logged, and no match-start event is sent.
			try {
				Debug.Log(string.Format("[MatchAnalyticsManager.MatchStart] Starting match.. {0}", matchInitData));

				string gameMode = getGameMode(matchInitData);
				bool isOnlineGame = gameMode == "online";

				int? playerClock = null;
				bool? isVsComputer = null;
				Dictionary<string, object> additionalParameters = new Dictionary<string, object>();
				// Expansion settings and the vassal flag are reported only for online and solo
				// matches; tutorial, challenge and pass-and-play starts carry just the factions
				// entry.
				if (isOnlineGame || isSolo(matchInitData)) {
					additionalParameters.Add("setting_tidesofbattle", matchInitData.TidesOfBattle);
					additionalParameters.Add("setting_feastforcrows", matchInitData.FeastForCrows);
					additionalParameters.Add("setting_dancewithdragons", matchInitData.DanceWithDragons);

					if (matchInitData.ironPlayers.Any(p => p.IsVassal)) {
						additionalParameters.Add("setting_vassals", true);
					} else {
						additionalParameters.Add("setting_vassals", false);
					}
				}

				// Setup players and factions
				var playersPerFaction = new Dictionary<string, string[]>();
				foreach (IronPlayer op in orderedPlayers) {
					Debug.Log(string.Format("{0}, {1}", op.GetAttributeValue<FamilyHouses>(IronAttributes.House, default(FamilyHouses)), op.AnalyticsName(isOnlineGame)));
					// Keyed by house name with a one-element array per house; Dictionary.Add
					// throws on a repeated house, which abandons the whole event through the
					// catch.
					playersPerFaction.Add(op.GetAttributeValue<FamilyHouses>(IronAttributes.House, default(FamilyHouses)).ToString(), new string[] { op.AnalyticsName(isOnlineGame) } ); // can't be two players playing the same faction
				}
				// The local account's zero-based index in the ordered list; 1 is added when it is
				// sent, so index 0 reports position 1 and index 2 reports 3.
				int currentPlayerPosition = orderedPlayers.FirstIndexOf(p => p.AccountID == myAccountID);
				additionalParameters.Add("factions", JSON.ToJSON(playersPerFaction));

				// lobby_session_id - string key used to follow the lobby session
				string lobbySessionId = matchInitData.ValueForOption("lobby_session_id", "");
				// A lobby analytics context, when present, overrides the lobby_session_id option,
				// which serves only as the fallback.
				if (CoreApplication.Instance.AnalyticsManager.HasContext<LobbyAnalyticsContext>()) {
					lobbySessionId = CoreApplication.Instance.AnalyticsManager.GetContext<LobbyAnalyticsContext>().LobbySessionId;
				} 
				// Refreshed before the event so it carries current karma, Elo rating and DLC
				// ownership; the int cast drops any fractional part of the rank score.
				var coreAuthenticatedPlayer = CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.AuthenticatedPlayer;
				if (coreAuthenticatedPlayer != null) {
					CoreApplication.Instance.AnalyticsManager.SetKarma(coreAuthenticatedPlayer.Karma);
					CoreApplication.Instance.AnalyticsManager.SetEloRating((int)coreAuthenticatedPlayer.RankScore);
					CoreApplication.Instance.AnalyticsManager.SetUserProperties(IronProducts.GetAnalyticsDlcOwned());
				} 

				// "created" for solo matches or when the creator id equals the second account's
				// id, otherwise "join"; a reconnect replaces either with "resumed" in the call
				// below.
				string customTableState = isSolo(matchInitData) || matchInitData.CreatedBy == otherMyAccountID._ID ? "created" : "join";
				// Outside online mode the clock and the four online booleans are sent as null,
				// because playerClock and isVsComputer are never assigned. Online, the clock is
				// the player_clock option parsed as an int, defaulting to 0, and private and
				// observable come from bool.Parse, which accepts true or false in any casing but
				// throws on other text.
				AnalyticsEvents.LogMatchStartEvent (
					matchInitData.gameID.ToString(),
					lobbySessionId,
					gameMode,
					matchInitData.scenarioID, 
					getActivtedDLC(matchInitData), 
					orderedPlayers.Count(p => !p.IsAI), // # real player
					orderedPlayers.Count(p => p.IsAI), // # bot player
					new Nullable<int>(currentPlayerPosition + 1),
					matchInitData.IsReconnect ? "resumed" : customTableState,
					isOnlineGame ? new Nullable<int>(int.Parse(matchInitData.ValueForOption("player_clock", "0"))) : playerClock,
					"global", // lang
					isOnlineGame,
					isTutorial(matchInitData),
					isOnlineGame ? new Nullable<bool>(true) : isVsComputer,
					isOnlineGame ? new Nullable<bool>(bool.Parse(matchInitData.ValueForOption("private_match", "false"))) : isVsComputer, // Private
					isOnlineGame ? new Nullable<bool>(matchInitData.IsRanked) : isVsComputer, // Rated
					isOnlineGame ? new Nullable<bool>(bool.Parse(matchInitData.ValueForOption("observable", "false"))) : isVsComputer, // Observable
					null, 
					null,
					additionalParameters); 
			} catch (Exception e) {
				Debug.LogWarning(string.Format("Caught error trying to log MatchStart Analytics: {0}", e));
			}
		}

		/// <summary>
		/// Reports a finished match with the local player's result: playerWin maps to win or loss.
		/// The local castle count, the JSON castle map and playerRank are added beside a factions
		/// map built as at match start.
		/// </summary>
		public void MatchComplete (IronMatchInitData matchInitData, string endReason, bool playerWin, int turnCount, int castleCount, Dictionary<string, int> castleCountMap, int playerRank, ReadOnlyCollection<IronPlayer> orderedPlayers)
		{
			try {
				Debug.Log(string.Format("[MatchAnalyticsManager.MatchComplete] Completing match... {0}, endReason: {1}, playerWin: {2}, turnCount: {3}, castleCount: {4}, playerRank: {5}", matchInitData, endReason, playerWin, turnCount, castleCount, playerRank));

				string gameMode = getGameMode(matchInitData);
				bool isOnlineGame = gameMode == "online";

				Dictionary<string, object> additionalParameters = new Dictionary<string, object>();
				additionalParameters.Add("castle_count_local_player", castleCount);
				additionalParameters.Add("castle_count", JSON.ToJSON(castleCountMap));
				additionalParameters.Add("player_rank", playerRank);

				// Setup players and factions
				var playersPerFaction = new Dictionary<string, string[]>();
				foreach (IronPlayer op in orderedPlayers) {
					playersPerFaction.Add(op.GetAttributeValue<FamilyHouses>(IronAttributes.House, default(FamilyHouses)).ToString(), new string[] { op.AnalyticsName(isOnlineGame) } ); // can't be two players playing the same faction
				}

				var coreAuthenticatedPlayer = CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.AuthenticatedPlayer;
				if (coreAuthenticatedPlayer != null) {
					CoreApplication.Instance.AnalyticsManager.SetKarma(coreAuthenticatedPlayer.Karma);
					CoreApplication.Instance.AnalyticsManager.SetEloRating((int)coreAuthenticatedPlayer.RankScore);
					CoreApplication.Instance.AnalyticsManager.SetUserProperties(IronProducts.GetAnalyticsDlcOwned());
				} 
				additionalParameters.Add("factions", JSON.ToJSON(playersPerFaction));

				AnalyticsEvents.LogMatchStopEvent (
					orderedPlayers.Count(p => !p.IsAI), // # real player 
					orderedPlayers.Count(p => p.IsAI), // # bot player
					endReason, 
					playerWin ? player_result.win : player_result.loss, // playerResult
					turnCount,
					additionalParameters); 	
			} catch (Exception e) {
				Debug.LogWarning(string.Format("Caught error trying to log MatchComplete Analytics: {0}", e));
			}
		}

		/// <summary>
		/// Sends the same stop event as MatchComplete for a match that ended without a result: the
		/// player result is null and no player_rank is added.
		/// </summary>
		public void MatchStopped (IronMatchInitData matchInitData, string endReason, int turnCount, int castleCount, Dictionary<string, int> castleCountMap, ReadOnlyCollection<IronPlayer> orderedPlayers)
		{
			try {
				Debug.Log(string.Format("[MatchAnalyticsManager.MatchStopped] Stopping match.. {0}, endReason: {1}, turnCount: {2}, castleCount: {3}", matchInitData, endReason, turnCount, castleCount));

				string gameMode = getGameMode(matchInitData);
				bool isOnlineGame = gameMode == "online";

				Dictionary<string, object> additionalParameters = new Dictionary<string, object>();
				additionalParameters.Add("castle_count_local_player", castleCount);
				additionalParameters.Add("castle_count", JSON.ToJSON(castleCountMap));

				// Setup players and factions
				var playersPerFaction = new Dictionary<string, string[]>();
				foreach (IronPlayer op in orderedPlayers) {
					playersPerFaction.Add(op.GetAttributeValue<FamilyHouses>(IronAttributes.House, default(FamilyHouses)).ToString(), new string[] { op.AnalyticsName(isOnlineGame) } ); // can't be two players playing the same faction
				}

				var coreAuthenticatedPlayer = CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.AuthenticatedPlayer;
				if (coreAuthenticatedPlayer != null) {
					CoreApplication.Instance.AnalyticsManager.SetKarma(coreAuthenticatedPlayer.Karma);
					CoreApplication.Instance.AnalyticsManager.SetEloRating((int)coreAuthenticatedPlayer.RankScore);
					CoreApplication.Instance.AnalyticsManager.SetUserProperties(IronProducts.GetAnalyticsDlcOwned());
				} 
				additionalParameters.Add("factions", JSON.ToJSON(playersPerFaction));

				AnalyticsEvents.LogMatchStopEvent (
					orderedPlayers.Count(p => !p.IsAI), // # real player 
					orderedPlayers.Count(p => p.IsAI), // # bot player
					endReason, 
					null, // playerResult,
					turnCount,
					additionalParameters); 	
			} catch (Exception e) {
				Debug.LogWarning(string.Format("Caught error trying to log MatchStop Analytics: {0}", e));
			}
		}
		#endregion
	}
	
}
