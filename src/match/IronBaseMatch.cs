/*
 * Drives one match as a Unity component. InitMatch builds the IronMatch, wires its event
 * dispatcher, reports the match start to analytics and creates a fresh IronMatchData. StartMatch
 * then runs the subclass start, steps through combat reconnection when a combat is past its
 * starting phase, and starts the command queue. Each frame, Update drains the messages queued for
 * this game ID into the match data, which becomes initialized only when its first message, a
 * serialized game state, arrives. On destroy it notifies listeners, stops processing and drops the
 * game's queue; unless LeavingPlaymat is set, it also reports the match as quit or complete before
 * the subclass disposes it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AsmodeeNet.Foundation;
using Attributes;
using Canis;
using Canis.attributes;
using Canis.entities;
using Canis.events;
using Canis.json;
using Canis.json.events;
using Canis.messages;
using Canis.networking.messages;
using Canis.utils.ids;
using cutscenes;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.data.composition;
using solnerex.core.data;
using solnerex.core.device;
using solnerex.core.match.animation;
using solnerex.core.match.commands;
using solnerex.core.match.data;
using solnerex.core.match.sequence.commands;
using solnerex.core.match.sequence;
using solnerex.core.match;
using solnerex.core.session;
using gamelib.match.animation;
using iron.asmodee.analytics;
using iron.chat;
using iron.data;
using iron.match.commands;
using iron.match.components;
using iron.match.entities;
using iron.match.renderers.player;
using iron.match.sequence.commands;
using iron.match.sequence;
using iron;
using IronCanis.archetypes.cardArchs.Vassals;
using IronCanis.archetypes;
using IronCanis.data.attributes;
using IronCanis.data;
using IronCanis.match.entities;
using IronCanis.match;
using IronCanis.networking.messages.effect;
using IronCanis.networking.messages;
using Logging;
using Networking.selection.messages.outgoing;
using UnityEngine;

namespace iron.match
{
    public abstract class IronBaseMatch : MonoBehaviour, ISessionWriter
    {
        /// <summary>
        /// Filled by TryFind in InitMatch. Holds the per-game message queues that Update reads
        /// from.
        /// </summary>
        protected MatchQueueProvider matchQueueProvider;
        /// <summary>
        /// Set by Cleanup. When true, OnDestroy sends no quit or complete analytics.
        /// </summary>
        public bool LeavingPlaymat;
        /// <summary>
        /// Accounts played from this device. Element 0 is the one matched against player entities
        /// and passed to MatchStart.
        /// </summary>
        protected AccountID[] localPlayers;
        protected IronMatchData matchData;
        /// <summary>
        /// Starts with an empty handler, so OnDestroy can invoke it without a null check.
        /// </summary>
        private event Action onMatchDisposed = () => { };

        public event Action OnMatchDisposed
        {
            add => onMatchDisposed += value;
            remove => onMatchDisposed -= value;
        }

        public IronMatchData MatchData => matchData;
        protected IronMatch match;
        public GameID GameID => match.GameID;
        public abstract bool IsOnline { get; }

        public IronMatch Match => match;
        public bool IsReconnect => Match.IsReconnect;
        public bool IsTutorial => Match.IsTutorial;

        public abstract ILogMessageDispatcher LogMessageDispatcher { get; protected set; }

        public virtual bool Initialized()
        {
            return true;
        }

        /// <summary>
        /// Unity runs this as a coroutine. The pattern also covers a null matchData before
        /// InitMatch, so it polls once per frame until the serialized game state has created
        /// SelectionEntities, which the provider needs.
        /// </summary>
        private IEnumerator Start()
        {
            while (matchData is not { Initialized: true })
                yield return null;

            gameObject.AddComponent<EntitiesProvider>().Initialize(matchData.SelectionEntities);
        }

        public AccountID GetLocalAccountID()
        {
            // Uses the logged-in player's web id when authenticated. Otherwise it builds an id
            // from the hash code of the device identifier.
            return CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.AuthenticationState == AsmodeeNet.Network.ScalableServer.AuthenticationState.LoggedIn ? new AccountID(CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.AuthenticatedPlayer.WWWId) : new AccountID(DeviceUniqueIdentifier.ID.GetHashCode());
        }

        public PlayerResults GetLocalPlayerFromResults(List<PlayerResults> playerResults)
        {
            // Matches first on this device's account id, then on the owner of the local player
            // entity. Returns null when neither matches or when the match data is not yet
            // initialized.
            return playerResults.Find(p => p.accountID == GetLocalAccountID()) ?? (GetLocalPlayerEntity() is { } localPlayer ? playerResults.Find(p => p.accountID == localPlayer.OwningPlayerID) : null);
        }

        /// <summary>
        /// Marks the game over and sets LeavingPlaymat, so a later OnDestroy skips the analytics
        /// branch.
        /// </summary>
        public void Cleanup()
        {
            MatchData.SetGameOver();
            LeavingPlaymat = true;
        }

        /// <summary>
        /// The order matters: listeners run first, then the command queue stops, then the game's
        /// message queue is removed so no further messages are fed in.
        /// </summary>
        private void OnDestroy()
        {
            onMatchDisposed();
            matchData.StopProcessing();
            if (matchQueueProvider != null) matchQueueProvider.RemoveGame(match.GameID);
            if (!LeavingPlaymat)
            {
                // A missing GameOver attribute defaults to false, so a match left before it ended
                // is reported as a quit.
                var gameOver = match.Playmat.GetAttributeValue(IronAttributes.GameOver, false);
                if (!gameOver)
                {
                    var matchResults = match.GetMatchResults();

                    var localPlayerResults = GetLocalPlayerFromResults(matchResults.players);

                    var housesDict = new Dictionary<string, int>();
                    // Keyed by house name. Dictionary.Add throws if two result entries share a
                    // house.
                    foreach (var p in matchResults.players) { housesDict.Add(p.house.ToString(), p.castles); } 

                    // Reports the turn from OnTurn (0 if absent) and the local player's castles,
                    // which are 0 when no local result is found.
                    Finder.FindOrThrow<MatchAnalyticsManager>().MatchStopped((IronMatchInitData)match.matchInitData, "quit", match.Playmat.GetAttributeValue(TCAttributes.OnTurn, 0), localPlayerResults?.castles ?? 0, housesDict, match.TurnOrderedPlayers);
                }
                else
                {
                    var matchResults = match.GetMatchResults();

                    var localPlayerResults = GetLocalPlayerFromResults(matchResults.players);
                    var myAccountID = localPlayerResults?.accountID;
                    // The local player counts as the winner only when the first results entry is
                    // theirs. First throws on an empty results list.
                    var winner = matchResults.players.First().accountID == myAccountID;

                    var housesDict = new Dictionary<string, int>();
                    foreach (var p in matchResults.players) { housesDict.Add(p.house.ToString(), p.castles); } 
                    
                    // The reason is "time_up" after SetTimeUp; otherwise it is the playmat's
                    // GameOverReason, or "unknown". The placement argument is one plus the index
                    // of the local entry in the results.
                    Finder.FindOrThrow<MatchAnalyticsManager>().MatchComplete((IronMatchInitData)match.matchInitData, 
                        MatchData.TimeUp ? "time_up" : match.Playmat.GetAttributeValue(IronAttributes.GameOverReason, "unknown"), 
                        winner, 
                        match.Playmat.GetAttributeValue(TCAttributes.OnTurn, 0),
                        localPlayerResults?.castles ?? 0, 
                        housesDict, 
                        1 + matchResults.players.FirstIndexOf(p => p.accountID == myAccountID), 
                        match.TurnOrderedPlayers);
                    // Seats are counted from the turn order: the total, the non-AI seats and the
                    // AI seats.
                    Finder.FindOrThrow<TableAnalyticsManager>().TableStop(match.TurnOrderedPlayers.Count,
                        match.TurnOrderedPlayers.Count(p => !p.IsAI),
                        match.TurnOrderedPlayers.Count(p => p.IsAI),
                        MatchData.TimeUp ? "time_up" : "match_complete");
                }
            }

            // Subclass disposal runs only after the analytics above have read the match state.
            // MatchDisposed is set last.
            disposeMatch();
            match.MatchDisposed = true;
        }
        
        /// <summary>
        /// Must run before the first Update, because Update reads match.GameID and the queue
        /// provider found here.
        /// </summary>
        public void InitMatch(MatchInitData matchInitData, AccountID[] localPlayers, ScenarioAction scenario)
        {
            this.localPlayers = localPlayers;

            var isLocal = localPlayers.Contains(GetLocalAccountID());

            // get queue provider
            Finder.TryFind(out matchQueueProvider);

            // create match
            match = new IronMatch(matchInitData.randomSeed);

            // The dispatcher is set before Configure, so any events raised while configuring
            // already reach messageDispatcher.
            match.SetMessageDispatcher(messageDispatcher);
            // A null scenario passes a null action to Configure.
            match.Configure(matchInitData, scenario?.GetAction(match));

            var ironInitData = (IronMatchInitData)matchInitData;
            // The start is skipped only for a reconnect into the Tutorial02 scenario. Every other
            // start, including other reconnects, is reported.
            if (!(ironInitData.scenarioID == "Tutorial02" && ironInitData.IsReconnect))
            {
                Finder.FindOrThrow<MatchAnalyticsManager>().MatchStart(ironInitData, match.TurnOrderedPlayers, localPlayers[0], GetLocalAccountID());
            }
            
            // The new match data is uninitialized until Update applies the first
            // SerializedGameState to it.
            matchData = new IronMatchData();

            initMatch(matchInitData);
        }

        public void GenerateSerializedGameState()
        {
            match.GetSerializedGameState();
        }

        /// <summary>
        /// AnimationEntities must already exist here. If the playmat holds combat info in any phase
        /// other than Starting, each value of a CombatReconnecter is yielded before the command
        /// queue starts, with this component as its coroutine host.
        /// </summary>
        public IEnumerator StartMatch()
        {
            startMatch();
            if (MatchData.AnimationEntities.Playmat.GetAttribute<CombatInfo>(IronAttributes.CombatInfo)?.Value?.combatPhase is CombatPhases combatPhase && combatPhase != CombatPhases.Starting)
            {
                var combatReconnect = new CombatReconnecter();
                while (combatReconnect.MoveNext())
                    yield return combatReconnect.Current;
            }
            matchData.StartProcessing(this);
        }

        /// <summary>
        /// Drains every queued message for this game each frame and applies them in arrival order.
        /// </summary>
        private void Update()
        {
            while (matchQueueProvider.Dequeue(match.GameID, out var message))
            {
                matchData.Apply(message);
            }
        }

        public void WriteSimpleMessage(string name)
        {
            // Sends a message that pairs the name with a null value through the subclass Write.
            Write(new Dictionary<string, object>() { { "name", name }, { "value", null } });
        }

        public string GetScenarioKey()
        {
            return ((IronMatchInitData)match.matchInitData).scenarioID;
        }

        /// <summary>
        /// Returns null until the match data is initialized, or when no player entity is owned by
        /// localPlayers[0].
        /// </summary>
        public EntityComponent GetLocalPlayerEntity()
        {
            if (matchData.Initialized)
            {
                foreach (var player in matchData.AnimationEntities.AllPlayers())
                {
                    if (player.OwningPlayerID == localPlayers[0])
                        return player;
                }
            }

            return null;
        }

        public string GetLocalPlayerName()
        {
            return GetPlayerNameByAccountId(GetLocalAccountID());
        }

        /// <summary>
        /// Linear scan of the animation players. The Name attribute is cast to string, and the
        /// result is null if no owner matches.
        /// </summary>
        public string GetPlayerNameByAccountId(AccountID id)
        {
            if (matchData.Initialized)
            {
                foreach (var player in matchData.AnimationEntities.AllPlayers())
                {
                    if (player.OwningPlayerID == id)
                        return (string)player.GetAttribute(TCAttributes.Name).Value;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the child count of the first direct child with that name, or 0 when there is
        /// none. The local player entity must not be null, because its children are iterated
        /// directly.
        /// </summary>
        public int GetLocalPlayerEntityChildCount(string childName)
        {
            var playerEnt = GetLocalPlayerEntity();
            EntityComponent child = null;
            foreach (var a in playerEnt.Children)
            {
                if (a.EntityName == childName)
                {
                    child = a;
                    break;
                }
            }

            return child?.Children.Count ?? 0;
        }

        public bool IsLocalPlayer(AccountID accountID)
        {
            // True for any account in localPlayers, not only the first.
            return Array.IndexOf(localPlayers, accountID) != -1;
        }

        public abstract void Write(object message);
        public abstract void AddListener<T>(Action listener) where T : SOLNEREXEvent;
        public abstract void AddListener<T>(Action<T> listener) where T : SOLNEREXEvent;
        public abstract void RemoveListener<T>(Action listener) where T : SOLNEREXEvent;
        public abstract void RemoveListener<T>(Action<T> listener) where T : SOLNEREXEvent;
        protected abstract void initMatch(MatchInitData matchInitData);
        protected abstract void startMatch();
        protected abstract void disposeMatch();

        /// <summary>
        /// Handed to the IronMatch in InitMatch. It receives each event together with an account
        /// id.
        /// </summary>
        protected abstract void messageDispatcher(AccountID accountID, SOLNEREXEvent evt);
    }

}
