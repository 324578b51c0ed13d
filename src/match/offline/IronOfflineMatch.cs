/*
 * Runs a match locally. Init sets up a PVE game with an offline log dispatcher, and start either
 * begins the match or, on reconnect, resumes the "match" thread. Outgoing events are queued on
 * matchQueueProvider and then delivered in-process to listeners registered by event type, while
 * Write passes messages straight to Match.
 */
using System.Collections.Generic;
using asmodee.gamebreaking;
using Canis;
using Canis.attributes;
using Canis.entities;
using Canis.json;
using Canis.json.events;
using Canis.messages.magic;
using Canis.messages.sequence;
using Canis.utils;
using Canis.utils.ids;
using solnerex.canis.util;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.data.attributes;
using solnerex.core.data.composition;
using solnerex.core.match;
using solnerex.core.ui;
using iron.chat;
using iron.match.commands;
using iron.prompt.data;
using IronCanis.match;
using IronCanis.match.entities;

namespace iron.match.offline {
	public class IronOfflineMatch : IronBaseMatch {

		public override bool IsOnline => false;

		public override ILogMessageDispatcher LogMessageDispatcher { get; protected set; }

		protected override void initMatch(MatchInitData matchInitData) {
			LogMessageDispatcher = new OfflineMatchMessageDispatcher(this);
			match.InitPVEGame();
		}

		protected override void startMatch() {
			// A reconnect resumes the existing match thread and does not start a new match.
			if (!((IronMatchInitData)match.matchInitData).IsReconnect) {
				match.Start();
			} else {
				Match.GetThread("match").Run();
			}
		}

		protected override void disposeMatch() {
			// do nothing
		}

		protected override void messageDispatcher(AccountID accountID, SOLNEREXEvent evt) {
			matchQueueProvider.Queue(evt as NetworkMessageEvent);
			// Listeners are iterated over a copy, so a listener can add or remove listeners during
			// dispatch. A listener matches when the event is an instance of its registered type,
			// including subtypes. Parameterless actions get no arguments and the others get the
			// event.
			foreach (var (type, listener) in listeners.ToArray()) {
				if (type.IsInstanceOfType(evt)) listener.DynamicInvoke(listener is System.Action ? new object[0] : new object[] { evt });
			}
		}

		/// <summary>
		/// Removal matches on both type and delegate and removes only the first equal entry, so a
		/// pair added twice needs two removals.
		/// </summary>
		private readonly List<(System.Type type, System.Delegate listener)> listeners = new List<(System.Type, System.Delegate)>();
		public override void AddListener<T>(System.Action listener) => listeners.Add((typeof(T), listener));
		public override void AddListener<T>(System.Action<T> listener) => listeners.Add((typeof(T), listener));
		public override void RemoveListener<T>(System.Action listener) => listeners.Remove((typeof(T), listener));
		public override void RemoveListener<T>(System.Action<T> listener) => listeners.Remove((typeof(T), listener));

		public override void Write(object message) {
			Match.Write(message);
		}
	}
}
