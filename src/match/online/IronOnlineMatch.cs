/*
 * Adapts the offline match for server play. It reuses the offline in-process listener dispatch,
 * but sets up an Asmodee match for the local player ID taken from the init options and passes on
 * only events with no account or for the local player. Starting a new game also stops lobby
 * analytics and runs the game-action queue, and every start then switches the server workflow to
 * this game ID. Disposal cleans up the Asmodee match, Forfeit records table analytics before
 * forfeiting, and resuming from pause issues a reconnect reload.
 */
using System;
using System.Linq;
using AsmodeeNet.Foundation;
using asmodee.gamebreaking.FirebasePublicLog;
using Canis;
using Canis.attributes;
using Canis.entities;
using Canis.messages.sequence;
using Canis.utils;
using Canis.utils.ids;
using solnerex.canis.ui.match.messages;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.data.attributes;
using solnerex.core.data.composition;
using solnerex.core.match;
using solnerex.core.ui;
using iron.asmodee.analytics;
using iron.chat;
using IronCanis.data.attributes;
using IronCanis.match;
using IronCanis.match.entities;
using IronCanis.match.entities.cards;
using IronCanis.match.messages.game;
using iron.match.selection;
using iron.match.selection.announcements;
using iron.prompt.data;
using UnityEngine;

namespace iron.match.online {
	public class IronOnlineMatch : offline.IronOfflineMatch {

		private GameID gameID;

		private int localPlayerId;

		public override bool IsOnline => true;

		public override ILogMessageDispatcher LogMessageDispatcher { get; protected set; }

		public override bool Initialized() {
			return match.AsmodeeMatch.Initialized;
		}

		protected override void initMatch(MatchInitData matchInitData) {
			LogMessageDispatcher = new OnlineMatchMessageDispatcher(this);

			gameID = matchInitData.gameID;
			// The options must contain localPlayerId as an integer string. The dictionary lookup
			// throws if the key is missing, and int.Parse throws if the value is not numeric.
			match.InitAsmodeeMatch(int.Parse(matchInitData.options["localPlayerId"]));
			Debug.Log($"IronOnlineMatch.initMatch, localPlayerId: {matchInitData.options["localPlayerId"]}");
		}

		protected override void startMatch() {
			if (!((IronMatchInitData)match.matchInitData).IsReconnect) {
				Finder.FindOrThrow<LobbyAnalyticsManager>().LobbyStop("match_start");
				match.Start();
				// The game-action queue is started only for a new game; the reconnect branch only
				// resumes the thread.
				match.RunGameActionsQueue();
			} else {
				Match.GetThread("match").Run();
			}

			// Set the game ID AFTER the match.initmessage has been sent! Online is asynchronous!
			CoreApplication.Instance.ScalableServerManager.GameWorkflow.SwitchToGame(gameID._ID);
		}

		protected override void disposeMatch() {
			base.disposeMatch();
			match.CleanupAsmodeeMatch();
		}

		/// <summary>
		/// For a SequenceMessage, the logged type is the type of its inner message. Events for
		/// other accounts are logged and dropped.
		/// </summary>
		protected override void messageDispatcher(AccountID accountID, Canis.json.events.SOLNEREXEvent evt) {
			var msg = evt as SequenceMessage;
			var evtInternal = evt;
			var msgType = msg != null ? msg.Msg.GetType() : (evtInternal.GetType());
			if (accountID == null || IsLocalPlayer(accountID)) {
				Debug.Log($"messageDispatcher for {(accountID != null ? (object)accountID : AccountID.Empty)}, evt: {msgType}");
				base.messageDispatcher(accountID, evt);
			} else {
				Debug.Log($"Did not dispatch message for {msgType}");
			}
		}

		public void Forfeit() {
			// TableStop receives the total, human and AI player counts and the reason "quit".
			Finder.FindOrThrow<TableAnalyticsManager>().TableStop(match.TurnOrderedPlayers.Count,
							match.TurnOrderedPlayers.Count(p => !p.IsAI),
							match.TurnOrderedPlayers.Count(p => p.IsAI),
							"quit");
			match.AsmodeeMatch.Forfeit();
		}

		public void OnApplicationPause(bool paused) {
			// Only resuming (paused false) triggers the reload, which reloads this game ID with
			// "match.reconnect".
			if (!paused) {
				CommandUtil.Execute(new ReloadOnlineMatchCommand(gameID._ID, "match.reconnect"));
			}
		}
	}
}
