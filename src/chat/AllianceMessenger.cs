/*
 * Tracks alliance and support pacts, and pending pact requests, between players in a match, and
 * builds and sends the game log messages that describe them. State changes only through
 * AddMessage, where each message's flavor string decides whether a pact is formed, broken,
 * requested or answered. Pacts live in pactMap under each player, and requests live in
 * pendingPactRequests, recorded once for each of the two players. Rebuild prunes CurrentMessages
 * and, with newRound set, drops broken links, support pacts and resolved requests before raising
 * OnRebuildComplete. The Send methods only dispatch messages and never touch pactMap themselves,
 * and all state is static until Cleanup.
 */
using Canis.utils;
using Canis.utils.ids;
using Canis.utils.localization;
using Canis.attributes;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.data.composition;
using iron.chat.components;
using iron.match;
using iron.match.renderers.system;
using iron.match.sequences;
using IronCanis.data;
using IronCanis.data.attributes;
using IronCanis.match;
using IronCanis.networking.messages;
using IronCanis.networking.messages.effect;
using iron.match.selection;
using System;
using System.Collections.Generic;
using System.Linq;
using IronCanis.networking.entity;
using IronCanis.achievements;
using iron.achievements;

namespace iron.chat
{

    public static class AllianceMessenger
    {
        /// <summary>
        /// Raised at the end of every Rebuild, whether or not anything was removed; the empty
        /// default delegate lets it be invoked with no subscribers.
        /// </summary>
        public static event Action OnRebuildComplete = delegate { };

        /// <summary>
        /// None acts as a wildcard in IsInPact, where it matches a pact of any type.
        /// </summary>
        public enum PactType
        {
            None,
            Alliance,
            Support
        }

        /// <summary>
        /// One player's side of a pact of one type. Accounts holds the partners still in it and
        /// Broken holds partners whose pact was broken; broken entries stay until a new-round
        /// Rebuild clears them, so ContainsAccount and AllAccounts still count them.
        /// </summary>
        public class Pact
        {
            public PactType Type;
            public VersionedSet<AccountID> Accounts;
            public VersionedSet<AccountID> Broken;

            public List<AccountID> AllAccounts()
            {
                return Accounts.Concat(Broken).ToList();
            }

            public bool ContainsAccount(AccountID accountId)
            {
                return Accounts.Contains(accountId) || Broken.Contains(accountId);
            }

            public bool HasAccounts()
            {
                return !CollectionUtil.IsEmpty(Accounts) || !CollectionUtil.IsEmpty(Broken);
            }
        }

        /// <summary>
        /// One side of a request: addPendingPact stores one under each player, with WithAccount
        /// naming the other player and Id the message ID shared by the request, its sent notice and
        /// its answers. Resolved is set by an accept or reject, and the entry is only dropped on a
        /// new-round Rebuild.
        /// </summary>
        private class PactRequest
        {
            public PactType Type;
            public AccountID WithAccount;
            public bool Resolved;
            public int Id;
        }

        /// <summary>
        /// Sums the version counters of the map, its value collection and every pact's Accounts and
        /// Broken sets, so a change in any one of those counters changes the total.
        /// </summary>
        public static ulong Version
        {
            get
            {
                var version = pactMap.Version + pactMap.Values.Version;
                foreach (var player in pactMap.Values)
                {
                    foreach (var pact in player)
                    {
                        version += pact.Accounts.Version;
                        version += pact.Broken.Version;
                    }
                }
                return version;
            }
        }

        /// <summary>
        /// Messages currently shown; Rebuild removes answered requests from this list but not from
        /// rawMessages.
        /// </summary>
        public static List<GameLogMessage> CurrentMessages = new List<GameLogMessage>();

        /// <summary>
        /// Keeps every accepted message until Cleanup, so AddMessage still rejects a repeat of a
        /// message that Rebuild already removed from CurrentMessages.
        /// </summary>
        private static List<GameLogMessage> rawMessages = new List<GameLogMessage>();
        /// <summary>
        /// Each link is stored twice, once under each player, and a player's list holds at most one
        /// Pact per type because addPlayerToPact reuses an existing one.
        /// </summary>
        private static VersionedMap<AccountID, VersionedList<Pact>> pactMap = new VersionedMap<AccountID, VersionedList<Pact>>();
        private static Dictionary<AccountID, List<PactRequest>> pendingPactRequests = new Dictionary<AccountID, List<PactRequest>>();
        /// <summary>
        /// Set when the local player is the requester of an alliance-broken message and read by the
        /// Heartbroken check; a new round does not reset it.
        /// </summary>
        private static bool localPlayerBrokeAlliance = false;

        private static IronBaseMatch _ironMatch;
        private static ILogMessageDispatcher _dispatcher;

        /// <summary>
        /// Looked up once and then cached; FindOrThrow throws when no match exists.
        /// </summary>
        private static IronBaseMatch ironMatch
        {
            get
            {
                if (_ironMatch == null)
                {
                    _ironMatch = Finder.FindOrThrow<IronBaseMatch>();
                }
                return _ironMatch;
            }
        }

        /// <summary>
        /// Stamped on every outgoing message; offline matches always use 0.
        /// </summary>
        private static int logVersion
        {
            get
            {
                return ironMatch.IsOnline
                    ? ironMatch.Match.AsmodeeMatch.GetAllianceStateVersion()
                    : 0;
            }
        }

        /// <summary>
        /// Uses _dispatcher when it is set, and otherwise the match's own dispatcher.
        /// </summary>
        private static ILogMessageDispatcher dispatcher
        {
            get
            {
                return _dispatcher ?? ironMatch.LogMessageDispatcher;
            }
        }

        private static AccountID localPlayerId
        {
            get
            {
                return ironMatch.GetLocalPlayerEntity().OwningPlayerID;
            }
        }

        /// <summary>
        /// Returns false and changes nothing for a message already seen. Otherwise the message is
        /// stored and the pact change named by its flavor is applied. Unknown flavors are still
        /// stored and shown but change no state. The "sent" and "request" flavors of a pair both
        /// add the same pending request, and accept and reject flavors both just resolve it.
        /// </summary>
        public static bool AddMessage(GameLogMessage message, bool rebuild = false)
        {
            if (rawMessages.Contains(message) || CurrentMessages.Contains(message))
            {
                return false;
            }
            rawMessages.Add(message);
            CurrentMessages.Add(message);
            // Despite its name, dontFireFX selects the broken-pact effect and fireFX selects the
            // formed-pact effect.
            bool dontFireFX = false;
            bool fireFX = false;
            switch (message.GetFlavor())
            {
                case "AlliancePactFormed":
                    formPact(message.GetRequester(), message.GetReceiver(), PactType.Alliance);
                    fireFX = true;
                    break;
                case "SupportPactFormed":
                    formPact(message.GetRequester(), message.GetReceiver(), PactType.Support);
                    fireFX = true;
                    break;
                case "AlliancePactBroken":
                    breakPact(message.GetRequester(), message.GetReceiver(), PactType.Alliance);
                    dontFireFX = true;
                    break;
                case "SupportPactBroken":
                    breakPact(message.GetRequester(), message.GetReceiver(), PactType.Support);
                    dontFireFX = true;
                    break;
                case "RequestAlliance":
                case "AllianceRequestSent":
                    addPendingPact(message.GetRequester(), message.GetReceiver(), PactType.Alliance, message.GetID());
                    break;
                case "RequestSupport":
                case "SupportRequestSent":
                    addPendingPact(message.GetRequester(), message.GetReceiver(), PactType.Support, message.GetID());
                    break;
                case "AllianceRequestAccepted":
                case "AllianceRequestRejected":
                case "AcceptAlliance":
                case "RejectAlliance":
                    removePendingPact(message.GetRequester(), message.GetReceiver(), PactType.Alliance, message.GetID());
                    break;
                case "SupportRequestAccepted":
                case "SupportRequestRejected":
                case "AcceptSupport":
                case "RejectSupport":
                    removePendingPact(message.GetRequester(), message.GetReceiver(), PactType.Support, message.GetID());
                    break;
            }
            // Messages flagged as reconnect replays update state but play no effect, so rejoining
            // does not replay every pact animation.
            if (dontFireFX && !message.IsReconnect())
            {
                firePactChangeFX(message, "pactBrokenFX");
            }
            if (fireFX && !message.IsReconnect())
            {
                firePactChangeFX(message, "pactFormedFX");
            }

            // Callers adding many messages can pass false and call Rebuild once afterwards.
            if (rebuild)
            {
                Rebuild();
            }
            return true;
        }

        /// <summary>
        /// The decoration callback attaches the message to the spawned object's
        /// SubscriptionProvider so the effect can show its data; the fx name doubles as the anchor
        /// name.
        /// </summary>
        private static void firePactChangeFX(GameLogMessage message, string fx)
        {
            Action<UnityEngine.GameObject> componentDecorationAction = delegate (UnityEngine.GameObject go)
            {
                LogMessageDataComponent dataComponent = new LogMessageDataComponent(message);
                go.GetComponentInChildren<SubscriptionProvider>().Data = new DataComposition(dataComponent);
            };
            var effect = new IronPlayFXEffect();
            effect.FX = fx;
            effect.Anchor = fx;
            CommandUtil.Enqueue(new IronPlayFXEffectCommand(effect, componentDecorationAction));
        }

        public static void Rebuild(bool newRound = false)
        {
            // Iterating a copy lets CurrentMessages be edited inside the loops below.
            List<GameLogMessage> tmpMessages = CurrentMessages.ToList();

            // If this is a new round, the break pacts should be cleared and broken pact
            // requests are assumed to be dropped so it's an opportunity to clear those
            //   also support pacts are cleared for all players because they last less than a round
            if (newRound)
            {
                clearBrokenPacts();
                clearPactForAllPlayers(PactType.Support);
            }

            // remove all pending pact messages that are resolved
            foreach (var player in pendingPactRequests)
            {
                // ToList iterates a copy, so requests can be removed from the live list mid-loop.
                foreach (var request in player.Value.ToList())
                {
                    var match = false; // true while iterating the loop that we find a message associated with this pact request
                    foreach (var message in tmpMessages)
                    {
                        match = (request.Id == message.GetID());

                        // if this is a support pact, it should always be cleared at the end of a round
                        if (newRound && request.Type == PactType.Support)
                        {
                            if (match)
                            {
                                CurrentMessages.Remove(message);
                            }
                            // On a new round every support request is dropped, resolved or not,
                            // along with any message sharing its ID. This runs once per scanned
                            // message, and List.Remove on an already removed request just returns
                            // false.
                            pendingPactRequests[player.Key].Remove(request);
                        }

                        // if a message for this pact is marked as resolved then
                        // there should be no pending message for it
                        // so remove from the messenger queue
                        else if (request.Resolved && match)
                        {
                            // Only the incoming request message is hidden; the sender's "sent"
                            // notice and both response messages stay visible.
                            if (message.GetFlavor() == "RequestSupport" ||
                                message.GetFlavor() == "RequestAlliance")
                            {
                                CurrentMessages.Remove(message);
                            }
                        }
                    }
                }
            }

            // remove all pending pact requests that are resolved
            if (newRound)
            {
                // ToList allows removing dictionary entries during the loop; unresolved alliance
                // requests survive the round.
                foreach (var playerKv in pendingPactRequests.ToList())
                {
                    playerKv.Value.RemoveAll((r) => { return r.Resolved; });
                    if (playerKv.Value.Count == 0)
                    {
                        pendingPactRequests.Remove(playerKv.Key);
                    }
                }
            }

            OnRebuildComplete();
        }

        public static void Cleanup()
        {
            // Clears every collection and the flag; the cached match and dispatcher are kept.
            pactMap.Clear();
            rawMessages.Clear();
            pendingPactRequests.Clear();
            CurrentMessages.Clear();
            localPlayerBrokeAlliance = false;
        }

        /// <summary>
        /// Group Therapy needs the local player's alliance pact to list at least two active
        /// partners: allying A with B and then with C gives A the set {B, C}, a count of 2, while
        /// broken partners do not count. Heartbroken needs the local player to have broken an
        /// alliance and to be the first entry of the match results.
        /// </summary>
        public static void SetCompletedAchievements()
        {
            // Group Therapy
            var pact = GetPlayerPactForType(localPlayerId, PactType.Alliance);
            // With no pact the lifted comparison on null is false.
            if (pact?.Accounts.Count >= 2)
            {
                CommandUtil.Execute(new SendAchievementCompleteCommand(IronAchievements.GroupTherapy));
            }

            // Heartbroken
            var result = ironMatch.Match.GetMatchResults();
            if (localPlayerBrokeAlliance && result.players[0].accountID == localPlayerId)
            {
                CommandUtil.Execute(new SendAchievementCompleteCommand(IronAchievements.Heartbroken));
            }
        }

        /// <summary>
        /// Sends two messages: one owned by the sender as a "sent" notice, one owned by the
        /// receiver as the request to answer. Both share one random ID so the response resolves each side.
        /// </summary>
        public static void SendAllianceRequest(AccountID receiver)
        {
            // The throwaway message only supplies a random ID; sendPrivateRequestMessage keeps
            // only IDs above zero, so a non-positive draw would give each message its own random
            // ID.
            int requestId = new GameLogMessage().WithRandomID().GetID();
            // The first positional argument is the message's receiver and the fourth is its
            // requester. This notice therefore goes to the local player with the other player as
            // requester, which puts the other player's name in [player]; the next call reverses
            // the roles.
            sendPrivateRequestMessage(
                /* owner    */ localPlayerId,
                /* flavor   */ "AllianceRequestSent",
                /* logtext  */ "gamelogmessage.sentAllianceRequest",
                /* receiver */ receiver,
                /* id       */ requestId
            );
            sendPrivateRequestMessage(
                /* owner    */ receiver,
                /* flavor   */ "RequestAlliance",
                /* logtext  */ "gamelogmessage.allianceRequest",
                /* requester*/ null,
                /* id       */ requestId
            );
        }

        /// <summary>
        /// Both messages reuse the request's ID, so when they reach AddMessage they resolve the
        /// same pending request for both players.
        /// </summary>
        public static void SendAllianceResponse(GameLogMessage requestMessage, bool accepted)
        {
            // local text
            string responseFlavor = accepted ? "AcceptAlliance" : "RejectAlliance";
            string responseLogTextKey = accepted ? "gamelogmessage.acceptAlliance" : "gamelogmessage.rejectAlliance";
            
            // sendPrivateResponseMessage swaps the request's roles: the responder becomes
            // requester, the original requester becomes receiver, and [player] is the local name.
            sendPrivateResponseMessage(
                /* requestMessage */ requestMessage,
                /* flavor         */ responseFlavor,
                /* logTextKey     */ responseLogTextKey,
                /* requester      */ null,
                /* id             */ requestMessage.GetID()
            );

            // remote text
            string requestFlavor = accepted ? "AllianceRequestAccepted" : "AllianceRequestRejected";
            string requestLogTextKey = accepted ? "gamelogmessage.allianceRequestAccepted" : "gamelogmessage.allianceRequestRejected";
            
            // The receiver argument is the local player and the requester is the original
            // requester, so [player] here is the original requester's name.
            sendPrivateRequestMessage(
                /* owner    */ localPlayerId,
                /* flavor   */ requestFlavor,
                /* logtext  */ requestLogTextKey,
                /* receiver */ requestMessage.GetRequester(),
                /* id       */ requestMessage.GetID()
            );
        }

        /// <summary>
        /// Same two-message pattern as SendAllianceRequest; only the incoming request carries the
        /// region, which adds the [region] text variable.
        /// </summary>
        public static void SendSupportRequest(AccountID receiver, EntityID regionId)
        {
            int requestId = new GameLogMessage().WithRandomID().GetID();
            sendPrivateRequestMessage(
                /* owner    */ localPlayerId,
                /* flavor   */ "SupportRequestSent",
                /* logtext  */ "gamelogmessage.sentSupportRequest",
                /* receiver */ receiver,
                /* id       */ requestId
            );
            sendPrivateRequestMessage(
                /* owner    */ receiver,
                /* flavor   */ "RequestSupport",
                /* logtext  */ "gamelogmessage.supportRequest",
                /* requester*/ null,
                /* id       */ requestId,
                /* regionId */ regionId
            );
        }

        public static void SendSupportResponse(GameLogMessage requestMessage, bool accepted)
        {
            // local text
            string responseFlavor = accepted ? "AcceptSupport" : "RejectSupport";
            string responseLogTextKey = accepted ? "gamelogmessage.acceptSupport" : "gamelogmessage.rejectSupport";
            
            sendPrivateResponseMessage(
                /* requestMessage */ requestMessage,
                /* flavor         */ responseFlavor,
                /* logTextKey     */ responseLogTextKey,
                /* requester      */ null,
                /* id             */ requestMessage.GetID()
            );

            // remote text
            string requestFlavor = accepted ? "SupportRequestAccepted" : "SupportRequestRejected";
            string requestLogTextKey = accepted ? "gamelogmessage.supportRequestAccepted" : "gamelogmessage.supportRequestRejected";
            

            sendPrivateRequestMessage(
                /* owner    */ localPlayerId,
                /* flavor   */ requestFlavor,
                /* logtext  */ requestLogTextKey,
                /* receiver */ requestMessage.GetRequester(),
                /* id       */ requestMessage.GetID()
            );
        }

        // respond to a request from a player
        private static void sendPrivateResponseMessage(
                GameLogMessage requestMessage,
                string flavor, string logTextKey,
                AccountID requester = null,
                int id = 0)
        {
            // The message created from here is to notify the local
            // player that they responded to the request, so the
            // receiver here should be who sent/requested the
            // original request, and the requester here should
            // always be the person creating this message

            requester = requester ?? localPlayerId;
            string playerName = ironMatch.GetPlayerNameByAccountId(requester);
            TextVariables vars = new TextVariables()
                .WithObject("[player]", playerName);

            GameLogMessage message = new GameLogMessage()
                .WithRequester(requestMessage.GetReceiver())
                .WithReceiver(requestMessage.GetRequester())
                .WithLogText(logTextKey, vars)
                .WithID(requestMessage.GetID())
                .WithLogType(LogTypes.ActionType)
                .WithVersion(logVersion)
                .WithFlavor(flavor)
                .WithID(id);

            dispatcher.SendMessage(message, false);
        }

        private static void sendPrivateRequestMessage(
                AccountID receiver,
                string flavor, string logTextKey,
                AccountID requester = null,
                int id = 0,
                EntityID regionId = null)
        {
            requester = requester ?? localPlayerId;
            string playerName = ironMatch.GetPlayerNameByAccountId(requester);

            TextVariables vars = new TextVariables()
                .WithObject("[player]", playerName);

            // The round comes from the playmat's OnTurn attribute and falls back to 0 when that
            // attribute is null.
            int round = ironMatch.MatchData.AnimationEntities.Playmat.GetAttribute<int?>(TCAttributes.OnTurn).Value ?? 0;
            GameLogMessage message = new GameLogMessage()
                .WithLogText(logTextKey, vars)
                .WithLogType(LogTypes.ActionType)
                .WithRequester(requester)
                .WithRound(round)
                .WithVersion(logVersion);
            message = message.WithReceiver(receiver).WithFlavor(flavor);
            // Only IDs above zero are kept; the default 0, or any negative value, gets a random
            // ID.
            if (id > 0) { message = message.WithID(id); }
            else { message = message.WithRandomID(); }

            // append region type based on whether or not there is region ID
            if (regionId != null)
            {
                // The log text is rebuilt with the region's display name so the [region]
                // placeholder resolves, and the message is tagged with the region ID.
                LocalizableText region = ironMatch.MatchData.AnimationEntities[regionId].GetAttribute(TCAttributes.Name).Value;
                vars = vars.WithObject("[region]", region.DisplayText);
                message = message.WithLogText(logTextKey, vars).WithRegion(regionId);
            }

            dispatcher.SendMessage(message, false);
        }

        public static void SendWarnOfThreatRegion(EntityID regionId)
        {
            // A public warning with AccountID.Empty as second player and the region attached.
            sendPublicMessage(localPlayerId, AccountID.Empty, "WarnOfThreatRegion", "gamelogmessage.warnOfThreatRegion", regionId);

            var match = Finder.FindOrThrow<IronBaseMatch>();
            var regionEntity = match.MatchData.AnimationEntities[regionId];
            var regionPlayer = SelectionUtil.GetOwningPlayerID(regionEntity);
        }

        public static void SendWarnOfThreatHouse(AccountID threatPlayerId)
        {
            sendPublicMessage(localPlayerId, threatPlayerId, "WarnOfThreatHouse", "gamelogmessage.warnOfThreatHouse");
        }

        public static void SendPactFormed(AccountID p1, AccountID p2, PactType pactType)
        {
            // Any type other than Alliance, including None, gets the support flavor.
            string flavor = pactType == PactType.Alliance ? "AlliancePactFormed" : "SupportPactFormed";
            sendPublicMessage(p1, p2, flavor, "gamelogmessage.pactFormed");
        }

        public static void SendPactBroken(AccountID p1, AccountID p2, PactType pactType)
        {
            string flavor = pactType == PactType.Alliance ? "AlliancePactBroken" : "SupportPactBroken";
            sendPublicMessage(p1, p2, flavor, "gamelogmessage.pactBroken");
        }

        /// <summary>
        /// p1 fills [player1] and the requester, and p2 fills [player2] and the receiver. Each
        /// message gets a fresh random ID, so it never matches a pending request.
        /// </summary>
        private static void sendPublicMessage(AccountID p1, AccountID p2, string flavor, string logTextKey, EntityID regionId = null)
        {
            string playerName = ironMatch.GetPlayerNameByAccountId(p1);
            TextVariables vars = new TextVariables()
                .WithObject("[player1]", playerName);

            if (p2 != null)
            {
                var playerName2 = ironMatch.GetPlayerNameByAccountId(p2);
                vars = vars.WithObject("[player2]", playerName2);
            }

            GameLogMessage message = new GameLogMessage()
                .WithLogText(logTextKey, vars)
                .WithLogType(LogTypes.PublicType)
                .WithVersion(logVersion)
                .WithFlavor(flavor)
                .WithRequester(p1)
                .WithReceiver(p2)
                .WithRandomID();

            if (regionId != null)
            {
                message = message.WithRegion(regionId);
            }

            dispatcher.SendMessage(message, false);
        }

        /// <summary>
        /// Scans only p1's list, which is enough because requests are stored under both players;
        /// resolved requests do not count.
        /// </summary>
        public static bool HasPendingPactRequest(AccountID p1, AccountID p2, PactType pactType)
        {
            if (pendingPactRequests.ContainsKey(p1))
            {
                foreach (PactRequest pact in pendingPactRequests[p1])
                {
                    if (pact.Type == pactType && pact.WithAccount == p2 && !pact.Resolved)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Checks only active partners, never Broken, and None matches any type. If A both allied
        /// with and supported B, IsInPact(A, B, Support) is true; once the support pact breaks and
        /// B moves to Broken, it returns false.
        /// </summary>
        public static bool IsInPact(AccountID p1, AccountID p2, PactType pactType = PactType.None)
        {
            if (!pactMap.ContainsKey(p1))
            {
                return false;
            }
            bool contains = false;
            foreach (Pact pact in pactMap[p1])
            {
                if (pact.Accounts.Contains(p2))
                {
                    // Once contains is true it stays true, so a later pact of another type cannot
                    // reset it.
                    if (pactType == PactType.None || contains)
                    {
                        contains = true;
                    }
                    else
                    {
                        contains = pact.Type == pactType;
                    }
                }
            }
            return contains;
        }

        /// <summary>
        /// Links both directions only between this pair: forming A–B and then A–C leaves B and C
        /// unlinked to each other.
        /// </summary>
        private static void formPact(AccountID p1, AccountID p2, PactType pactType)
        {
            addPlayerToPact(p1, p2, pactType);
            addPlayerToPact(p2, p1, pactType);
        }

        private static void breakPact(AccountID p1, AccountID p2, PactType pactType)
        {
            // Only an alliance broken with the local player as requester counts toward
            // Heartbroken.
            if (pactType == PactType.Alliance && p1 == localPlayerId)
            {
                localPlayerBrokeAlliance = true;
            }
            setPactBroken(p1, p2, pactType);
            setPactBroken(p2, p1, pactType);
        }

        private static void addPendingPact(AccountID p1, AccountID p2, PactType pactType, int id)
        {
            addPendingPactRequest(p1, p2, pactType, id);
            addPendingPactRequest(p2, p1, pactType, id);
        }

        private static void removePendingPact(AccountID p1, AccountID p2, PactType pactType, int id)
        {
            // Marks the request resolved on both sides; the actual removal waits for a new-round
            // Rebuild.
            resolvePendingPactRequest(p1, p2, pactType, id);
            resolvePendingPactRequest(p2, p1, pactType, id);
        }

        private static void setPactBroken(AccountID p1, AccountID p2, PactType pactType)
        {
            // Does nothing when p1 has no pacts. A p2 that was not an active partner is still
            // added to Broken.
            if (!pactMap.ContainsKey(p1)) { return; }
            foreach (Pact pact in pactMap[p1])
            {
                if (pact.Type == pactType)
                {
                    pact.Accounts.Remove(p2);
                    pact.Broken.Add(p2);
                }
            }
        }

        private static void addPendingPactRequest(AccountID p1, AccountID p2, PactType pactType, int id)
        {
            // Each player's request list is created on first use.
            if (!pendingPactRequests.ContainsKey(p1))
            {
                pendingPactRequests.Add(p1, new List<PactRequest>());
            }
            var request = new PactRequest()
            {
                Type = pactType,
                WithAccount = p2,
                Id = id
            };
            if (!pendingPactRequests[p1].Contains(request))
            {
                pendingPactRequests[p1].Add(request);
            }
        }

        private static void resolvePendingPactRequest(AccountID p1, AccountID p2, PactType pactType, int id)
        {
            // Marks only the first request that agrees in type, partner and ID.
            if (!pendingPactRequests.ContainsKey(p1)) { return; }
            foreach (PactRequest request in pendingPactRequests[p1])
            {
                if (request.Type == pactType && request.WithAccount == p2 && request.Id == id)
                {
                    request.Resolved = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Reuses p1's pact of this type and adds p2 if it is missing, or else creates a pact with
        /// p2 as the only partner and an empty Broken set. A new pact is appended, and an existing
        /// one is written back at its index.
        /// </summary>
        private static void addPlayerToPact(AccountID p1, AccountID p2, PactType pactType)
        {
            if (!pactMap.ContainsKey(p1))
            {
                pactMap.Add(p1, new VersionedList<Pact>(null));
            }

            var pactIndex = pactMap[p1].FirstIndexOf(p => p.Type == pactType);
            Pact pact = null;
            if (pactIndex >= 0)
            {
                pact = pactMap[p1][pactIndex];
            }

            if (pact == null)
            {
                var accts = new VersionedSet<AccountID>
                    {
                        p2
                    };
                pact = new Pact()
                {
                    Type = pactType,
                    Accounts = accts,
                    Broken = new VersionedSet<AccountID>()
                };
            }
            else if (!pact.Accounts.Contains(p2))
            {
                pact.Accounts.Add(p2);
            }
            if (!pactMap[p1].Contains(pact))
            {
                pactMap[p1].Add(pact);
            }
            else
            {
                pactMap[p1][pactIndex] = pact;
            }
        }

        /// <summary>
        /// Returns null when the player has no entry or no pact of that type; the returned Pact is
        /// the live object from pactMap.
        /// </summary>
        public static Pact GetPlayerPactForType(AccountID id, PactType pactType)
        {
            if (pactMap.ContainsKey(id))
            {
                return pactMap[id].FirstOrDefault(p => p.Type == pactType);
            }
            return null;
        }

        /// <summary>
        /// Empties every Broken set but keeps the pacts and their active partners.
        /// </summary>
        private static void clearBrokenPacts()
        {
            foreach (var playerItem in pactMap)
            {
                foreach (var pact in playerItem.Value.ToList())
                {
                    pact.Broken.Clear();
                }
            }
        }

        /// <summary>
        /// Removes every pact of this type from each player's list; player keys stay, possibly with
        /// empty lists.
        /// </summary>
        private static void clearPactForAllPlayers(PactType pactType)
        {
            foreach (var playerItem in pactMap)
            {
                foreach (var pact in playerItem.Value.ToList())
                {
                    if (pact.Type == pactType)
                    {
                        playerItem.Value.Remove(pact);
                        pactMap[playerItem.Key] = playerItem.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Sends one broken message for each pact type that links the local player with playerId;
        /// pactMap changes only once those messages are passed to AddMessage.
        /// </summary>
        private static void tryBreakAllPactsWithPlayer(AccountID playerId)
        {
            if (IsInPact(localPlayerId, playerId, PactType.Alliance))
            {
                SendPactBroken(localPlayerId, playerId, PactType.Alliance);
            }
            if (IsInPact(localPlayerId, playerId, PactType.Support))
            {
                SendPactBroken(localPlayerId, playerId, PactType.Support);
            }
        }
    }
}
