/*
 * Logs table start and table stop analytics for online tables and tracks tables the player has
 * joined whose games have not started yet. TableStart adds a table to that list and logs its slot,
 * human, AI and clock counts; TableStop with game details, or GameStarted, removes it by game id.
 * RemoveAllJoinedButNotStartedGames sends a "quit" stop for each table still listed and then
 * empties the list. The count-based TableStop logs only while a table analytics context exists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.daysofwonder;
using IronCanis.networking.protobuf;
using AsmodeeNet.Analytics;
using AsmodeeNet.Analytics.TABLE_START;
using AsmodeeNet.Foundation;
using iron.iap;
using com.daysofwonder.async;

namespace iron.asmodee.analytics
{
	
	public class TableAnalyticsManager : MonoBehaviour {

		/// <summary>
		/// Tables added by TableStart and not yet removed; removal matches on GameId, so a table
		/// added twice is removed in one call.
		/// </summary>
		private List<GameDetails> joinedGames = new List<GameDetails>();

		public void TableStart (GameDetails gameDetails, launch_method launchMethod)
		{
			try {

				var lobbySessionId = CoreApplication.Instance.AnalyticsManager.GetContext<LobbyAnalyticsContext>().LobbySessionId;
				var matchSessionId = gameDetails.GameId;
				var launchMethodEnum = launchMethod;
				var configuration = IronGameConfiguration.Parser.ParseFrom(gameDetails.Configuration.Data);
				int aiCount = configuration.AiPlayers.Count;
				// Slots are the configuration's minimum players plus the AI players decoded from
				// its data, e.g. MinPlayers 4 and 2 AI give 6; humans are the players currently
				// listed at the table.
				int playerCountSlots = gameDetails.Configuration.MinPlayers + aiCount;
				int playerCountHuman = gameDetails.Players.Count;
				int clock = gameDetails.Configuration.Timeout;

				// Added only after the lobby context lookup and configuration parse succeed, so a
				// failure in either leaves the table untracked.
				joinedGames.Add(gameDetails);

				var coreAuthenticatedPlayer = CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.AuthenticatedPlayer;
				if (coreAuthenticatedPlayer != null) {
					CoreApplication.Instance.AnalyticsManager.SetKarma(coreAuthenticatedPlayer.Karma);
					CoreApplication.Instance.AnalyticsManager.SetEloRating((int)coreAuthenticatedPlayer.RankScore);
					CoreApplication.Instance.AnalyticsManager.SetUserProperties(IronProducts.GetAnalyticsDlcOwned());
				} 

				Debug.Log(string.Format("[TableAnalyticsManager.TableStart] lobbySessionID: {0}, matchSessionID: {1}, launchMethod: {2}, playerCountSlots: {3}, playerCountHuman: {4}, playerCountAI: {5}, clock: {6}", lobbySessionId, matchSessionId, launchMethodEnum, playerCountSlots, playerCountHuman, aiCount, clock));

				AnalyticsEvents.LogTableStartEvent(
					lobbySessionId,
					matchSessionId.ToString(),
					launchMethodEnum /* launch_method | "button_play_online | button_new_game | quickmatch | join_game | watch_game | local_badge | remote_badge | reconnect" */ ,
					playerCountSlots /* playerCountSlots */ ,
					playerCountHuman /* playerCountHuman */ ,
					aiCount /* playerCountAI */ ,
					clock /* clock */ ,
					true /* rated */ ,
					gameDetails.Configuration.Private /* private */ ,
					gameDetails.Configuration.Rated /* ranked */ ,
					false /* obs_request_access */ ,
					obs_access.FORBIDDEN /* obs_access */ ,
					false /* force_pass_restrict */
				);
			} catch (Exception e) {
				Debug.LogWarning(string.Format("Caught error trying to log TableStart Analytics: {0}", e));
			}
		}

		public void TableStop (int playerCountSlots, int currentPlayers, int aiCount, string reason)
		{
			try {

				// Without a table analytics context the call does nothing, not even the debug log.
				if (CoreApplication.Instance.AnalyticsManager.HasContext<TableAnalyticsContext>()) {
					Debug.Log(string.Format("[TableAnalyticsManager.TableStop] reason: {0} playerCountSlots: {1} playerCountHuman: {2} playerCountAI: {3}", reason, playerCountSlots, currentPlayers, aiCount));
					var coreAuthenticatedPlayer = CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.AuthenticatedPlayer;
					if (coreAuthenticatedPlayer != null) {
						CoreApplication.Instance.AnalyticsManager.SetKarma(coreAuthenticatedPlayer.Karma);
						CoreApplication.Instance.AnalyticsManager.SetEloRating((int)coreAuthenticatedPlayer.RankScore);
						CoreApplication.Instance.AnalyticsManager.SetUserProperties(IronProducts.GetAnalyticsDlcOwned());
					} 
					AnalyticsEvents.LogTableStopEvent(
						reason /* reason */,
						playerCountSlots /* playerCountSlots */ ,
						currentPlayers /* playerCountHuman */ ,
						aiCount /* playerCountAI */
					);
				}
			} catch (Exception e) {
				Debug.LogWarning(string.Format("Caught error trying to log TableStop Analytics: {0}", e));
			}
		}

		/// <summary>
		/// Derives the same slot, human and AI counts as TableStart, forgets the table, then
		/// delegates to the count-based overload.
		/// </summary>
		public void TableStop (GameDetails gameDetails, string reason) {
			var configuration = IronGameConfiguration.Parser.ParseFrom(gameDetails.Configuration.Data);
			int playerCountSlots = gameDetails.Configuration.MinPlayers;
			int playerCountHuman = gameDetails.Players.Count;
			int aiCount = configuration.AiPlayers.Count;
			joinedGames.RemoveAll(gd => gd.GameId == gameDetails.GameId);
			TableStop(playerCountSlots + aiCount, playerCountHuman, aiCount, reason);
		}

		/// <summary>
		/// A started game is no longer a waiting table, so no quit stop is sent for it later.
		/// </summary>
		public void GameStarted(long gameID)
		{
			joinedGames.RemoveAll(gd => gd.GameId == gameID);
		}

		public void RemoveAllJoinedButNotStartedGames() {
			// Calls the count-based overload rather than the game-details one, which would remove
			// items from joinedGames while this loop enumerates it; the list is cleared once after
			// the loop.
			foreach(GameDetails gameDetails in joinedGames) {
				var configuration = IronGameConfiguration.Parser.ParseFrom(gameDetails.Configuration.Data);
				int playerCountSlots = gameDetails.Configuration.MinPlayers;
				int playerCountHuman = gameDetails.Players.Count;
				int aiCount = configuration.AiPlayers.Count;
				TableStop(playerCountSlots + aiCount, playerCountHuman, aiCount, "quit");
			}
			joinedGames.Clear();
		}
	}
}
