/*
 * Turns game log messages into chat feed entries. Each message is first registered with
 * AllianceMessenger, and is then shown by instantiating, under the content root, a prefab chosen
 * by its flavor. Spawned entries are kept in a list so that Refresh can destroy those whose
 * message AllianceMessenger no longer lists as current. Service messages also carry a clone of the
 * requesting player's data next to the message component.
 */
using System.Collections.Generic;
using System.Linq;
using solnerex.core;
using solnerex.core.data.composition;
using solnerex.core.match;
using IronCanis.data;
using IronCanis.match;
using iron.chat.components;
using iron.match;

namespace iron.chat {
    public class AllianceLogFeed : BaseMessageFeed {
        #region variables

        [UnityEngine.SerializeField]
        private SubscriptionProvider localNotificationPrefab;

        [UnityEngine.SerializeField]
        private SubscriptionProvider warnOfThreatHousePrefab;

        [UnityEngine.SerializeField]
        private SubscriptionProvider warnOfThreatRegionPrefab;

        [UnityEngine.SerializeField]
        [UnityEngine.Space()]
        private SubscriptionProvider pactFormedPrefab;

        [UnityEngine.SerializeField]
        private SubscriptionProvider pactBrokenPrefab;

        [UnityEngine.SerializeField]
        [UnityEngine.Space()]
        private SubscriptionProvider allianceRequestPrefab;

        [UnityEngine.SerializeField]
        private SubscriptionProvider supportRequestPrefab;

        [UnityEngine.SerializeField]
        private SubscriptionProvider allianceResponsePrefab;
        #endregion variables

        /// <summary>
        /// Created lazily with the first spawned entry and null until then, which is why Refresh
        /// checks for null.
        /// </summary>
        private List<SubscriptionProvider> spawnedMessages;

        public override void PopulateMessage(object message) {
            var logMessage = (GameLogMessage)message;
            // Service messages are registered as notifications and later get the requester's
            // player data attached.
            var isNotification = logMessage.GetLogType() == LogTypes.ServiceMessage;

            // When AddMessage returns false, nothing is spawned and the feed is not scrolled.
            if(!AllianceMessenger.AddMessage(logMessage, isNotification)) {
                return;
            }

            // determine the prefab from the log flavor
            SubscriptionProvider prefab = null;

            // select the correct prefab for the data
            switch(logMessage.GetFlavor()) {
                // Formed and broken pacts each share one prefab, whether they are alliance or
                // support pacts. Any unlisted flavor falls back to the local notification prefab.
                case "AlliancePactFormed":
                case "SupportPactFormed":
                    prefab = pactFormedPrefab;
                    break;
                case "AlliancePactBroken":
                case "SupportPactBroken":
                    prefab = pactBrokenPrefab;
                    break;
                case "RejectSupport":
                case "RejectAlliance":
                    prefab = allianceResponsePrefab;
                    break;
                case "RequestSupport":
                    prefab = supportRequestPrefab;
                    break;
                case "RequestAlliance":
                    prefab = allianceRequestPrefab;
                    break;
                case "WarnOfThreatHouse":
                    prefab = warnOfThreatHousePrefab;
                    break;
                case "WarnOfThreatRegion":
                    prefab = warnOfThreatRegionPrefab;
                    break;
                default:
                    prefab = localNotificationPrefab;
                    break;
            }

            // Used only by service messages, to find the requester's player entry by account.
            var match = Finder.FindOrThrow<IronBaseMatch>();

            // A prefab field left unassigned yields null, and the message is then registered but
            // gets no entry.
            if(prefab != null) {
                var messageComponent = new LogMessageDataComponent(logMessage);
                var messageSub = UnityEngine.Object.Instantiate(prefab, contentRoot);
                spawnedMessages = spawnedMessages ?? new List<SubscriptionProvider>();
                spawnedMessages.Add(messageSub);

                if(logMessage.GetLogType() == LogTypes.ServiceMessage) {
                    var playerData = match.MatchData.AnimationEntities.GetPlayerByAccount(logMessage.GetRequester());
                    messageSub.Data = new DataComposition(messageComponent, playerData.Clone());
                } else {
                    messageSub.Data = new DataComposition(messageComponent);
                }

                // Activated only after Data is set, so the entry's data is in place when it
                // becomes active.
                messageSub.gameObject.SetActive(true);
            }

            // Runs for every message that AddMessage accepts, whether or not an entry was spawned.
            scrollToBottom();
        }

        public override void Refresh() {
            if(spawnedMessages != null) {
                // Loops over a ToList copy because entries are removed from spawnedMessages inside
                // the loop, and changing the list being enumerated would throw.
                foreach(var message in spawnedMessages.ToList()) {
                    var logData = message.Data.GetOne<LogMessageDataComponent>();

                    // An entry whose message is gone from CurrentMessages is dropped from the list
                    // and its GameObject is destroyed.
                    if(!AllianceMessenger.CurrentMessages.Contains(logData.Message)) {
                        spawnedMessages.Remove(message);
                        UnityEngine.Object.Destroy(message.gameObject);
                    }
                }
            }
        }
    }
}
