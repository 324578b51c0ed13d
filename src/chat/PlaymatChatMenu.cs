/*
 * Runs the in-match chat panel, which has history, chat and alliance feeds. Chat server entries
 * arrive in handleChatMessage and are split into plain chat for the main feed and game logs.
 * RouteMessage sends those logs to the history or alliance feed by log type and receiver. In an
 * online match, Start waits for the match to load, replays stored alliance messages, then requests
 * the chat history and rebuilds the alliance feed from it. The active feed follows the toggles or
 * a queued change, and opening the panel through the animator blocks camera keys and zoom until it
 * closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AsmodeeNet.Foundation;
using AsmodeeNet.Network.ScalableServer.Chat;
using Canis.attributes;
using Canis.json;
using Canis.utils.ids;
using com.daysofwonder;
using cutscenes;
using solnerex.core;
using solnerex.core.commands;
using iron.camera;
using iron.chat.buttons;
using iron.match;
using iron.popup;
using IronCanis.data;
using IronCanis.match;
using UnityEngine;
using UnityEngine.UI;

namespace iron.chat
{
    
    public class PlaymatChatMenu : ChatMenu
    {
        /// <summary>
        /// None marks that no feed change is queued.
        /// </summary>
        public enum Feed
        {
            None,
            History,
            Chat,
            Alliance
        }

        /// <summary>
        /// Kind of message reported through OnNewMessageReceived.
        /// </summary>
        public enum MessageType
        {
            History,
            PactResponse,
            Alliance,
            Chat
        }
        
        /// <summary>
        /// Hash of the animator bool that holds whether the panel is open; IsVisible and
        /// ToggleVisibility both read it.
        /// </summary>
        private static readonly int ChatOn = Animator.StringToHash("ChatOn");
        
        [SerializeField]
        private Animator animator;
        [SerializeField]
        private Toggle allianceToggle;
        [SerializeField] 
        private BaseMessageFeed historyLogFeed;
        [SerializeField] 
        private BaseMessageFeed allianceLogFeed;
        [SerializeField] 
        private List<AllianceActionHandler> allianceActionHandlers;
        
        private bool reportToRulesEngine;
        private Feed activeFeed = Feed.Chat;
        private Feed queuedFeed = Feed.None;
        /// <summary>
        /// Set in OnEnable; handleChatMessage, RouteMessage and the uncommitted-action send rely on
        /// it having run.
        /// </summary>
        private IronBaseMatch ironMatch;
        
        /// <summary>
        /// Starts with an empty handler so it can be raised without a null check.
        /// </summary>
        public event Action<MessageType, GameLogMessage> OnNewMessageReceived = (a, b) => { };
        public Feed ActiveFeed => activeFeed;
        public bool IsVisible => animator.GetBool(ChatOn);

        #region unity methods
        private IEnumerator Start()
        {
            // The match lookup is deferred by one frame; FindOrThrow throws if no IronBaseMatch
            // exists.
            yield return null;
            
            var ironMatch = Finder.FindOrThrow<IronBaseMatch>();
            
            var localPlayerId = ironMatch.GetLocalPlayerEntity().OwningPlayerID;
            
            if (ironMatch.IsOnline)
            {
                var asmodeeMatch = ironMatch.Match.AsmodeeMatch;
                
                while (!asmodeeMatch.Initialized) // When the user first loads in the game doesn't the get updates so we need to wait
                {
                    yield return null;
                }

                reportToRulesEngine = true;
                
                while (asmodeeMatch.CurrentGameState == null) // When the user first loads in the game doesn't the get updates so we need to wait
                {
                    yield return null;
                }

                // Stored alliance messages are shown if public or private to the local player, and
                // every one is also sent again as a reconnect with the reporting flag set. With
                // OnlineMatchMessageDispatcher this keeps them off the chat server and writes them
                // to the session, while handleChatMessage ignores reconnect logs.
                foreach (var allianceMessage in asmodeeMatch.GetAllianceMessages())
                {
                    var logType = allianceMessage.GetLogType();
                    if (logType == LogTypes.Public || (logType == LogTypes.Private && allianceMessage.GetReceiver() == localPlayerId))
                        allianceLogFeed.PopulateMessage(allianceMessage);
                    var reconnectMessage = allianceMessage.WithIsReconnect(true);
                    ironMatch.LogMessageDispatcher.SendMessage(reconnectMessage, true);
                }
                
                // Runs once for the history reply: it unsubscribes itself first, shows plain chat
                // entries at once, and collects game logs for an ordered pass.
                void handleChatHistory(List<ChatEntryRaw> chatEntries)
                {
                    CoreApplication.Instance.ScalableServerManager.ChatWorkflow.ChatHistoryReceived -= handleChatHistory;

					var pendingAllianceRequests = new Dictionary<int, GameLogMessage>();
                    var sendMessagesPlan = new List<GameLogMessage>();
                    var serverGameLogs = new List<GameLogMessage>();
                    
                    foreach (var chat in chatEntries)
                    {
                        if (!isGameLogMessage(chat.CodeSystem))
                        {
                            var entry = new ChatEntry(chat);
                            runChatInterpretation(entry);
                            mainChatFeed.PopulateMessage(entry);

                            continue;
                        }

                        // Game log entries carry their serialized attributes as JSON text.
                        JSON.Deserialize(chat.Text, out SerializableAttributes chatServerLog);
                        serverGameLogs.Add(new GameLogMessage(chatServerLog));
                    }

                    // Logs are processed by ascending version, so a response with a higher version
                    // than its request finds that request already pending.
                    foreach (var gameLog in serverGameLogs.OrderBy(log => log.GetVersion()))
                    {
                        //important to capture our log messages so we can send them to our watching clients/feeds
                        var gameLogToSend = gameLog;
                        // Only logs at or past the alliance state version can enter the plan;
                        // older ones are still resent below.
                        if (gameLog.GetVersion() >= asmodeeMatch.GetAllianceStateVersion())
                        {
                            var logId = gameLog.GetID();
                            var addToSend = false;

                            // A request to the local player is planned once per log id; a repeated
                            // id is ignored.
                            if (isPactRequest(gameLog.GetFlavor()) && gameLog.GetReceiver() == localPlayerId)
                            {
                                if (!pendingAllianceRequests.ContainsKey(logId))
                                {
                                    pendingAllianceRequests[logId] = gameLog;
                                    addToSend = true;
                                }
                            }
                            else if (isPactResponse(gameLog.GetFlavor()))
                            {
                                // A response removes the pending request with the same id from the
                                // plan. For example, request id 7 at version 10 followed by
                                // response id 7 at version 11 leaves only the response, and only
                                // if it is addressed to the local player.
                                if (pendingAllianceRequests.ContainsKey(logId))
                                {
                                    var originalRequestLog = pendingAllianceRequests[logId];

                                    pendingAllianceRequests.Remove(logId);
                                    sendMessagesPlan.Remove(originalRequestLog);
                                }

                                if (gameLog.GetReceiver() == localPlayerId)
                                    addToSend = true;
                            }
                            else if (isLocalRequestMessage(gameLog.GetFlavor()) && gameLog.GetReceiver() == localPlayerId ||
                                isLocalResponseMessage(gameLog.GetFlavor()) && gameLog.GetReceiver() == localPlayerId)
                            {
                                addToSend = true;
                            }
                            else if (gameLog.GetLogType() == LogTypes.Public)
                            {
                                addToSend = true;
                            }

                            if (addToSend && !sendMessagesPlan.Contains(gameLog))
                                sendMessagesPlan.Add(gameLog);
                        }

                        // Every history log, planned or not, is resent as a reconnect with the
                        // reporting flag, as with the stored alliance messages above.
                        gameLogToSend = gameLog.WithIsReconnect(true);
                        ironMatch.LogMessageDispatcher.SendMessage(gameLogToSend, true);
                    }

                    // The plan is applied only after all logs are read, so requests answered later
                    // never reach the alliance feed.
                    foreach(var message in sendMessagesPlan)
                    {
                        asmodeeMatch.UpdateAllianceActions(message);
                        allianceLogFeed.PopulateMessage(message);
                    }
                    
                    reportToRulesEngine = false;
                }

                // Subscribing before RefreshHistory makes sure the reply is handled when it
                // arrives.
                CoreApplication.Instance.ScalableServerManager.ChatWorkflow.ChatHistoryReceived += handleChatHistory;
                CoreApplication.Instance.ScalableServerManager.ChatWorkflow.RefreshHistory(ironMatch.GameID._ID);
            }
        }

        /// <summary>
        /// Flavors of incoming requests that wait for the local player's answer.
        /// </summary>
        private bool isPactRequest(string flavor)
        {
            return flavor == "RequestAlliance" || flavor == "RequestSupport";
        }

        /// <summary>
        /// Flavors that answer a request and clear it from the pending set.
        /// </summary>
        private bool isPactResponse(string flavor)
        {
            return flavor == "RejectAlliance" || flavor == "AcceptAlliance" || flavor == "RejectSupport" || flavor == "AcceptSupport";
        }

        private bool isLocalRequestMessage(string flavor)
        {
            return flavor == "AllianceRequestSent" || flavor == "SupportRequestSent";
        }

        private bool isLocalResponseMessage(string flavor)
        {
            return flavor == "AllianceRequestAccepted" || flavor == "AllianceRequestRejected" || flavor == "SupportRequestAccepted" || flavor == "SupportRequestRejected";
        }

        #endregion

        /// <summary>
        /// Hooked to match disposal in online matches. Each uncommitted alliance action is
        /// deserialized from JSON and sent without the reporting flag, so the online dispatcher
        /// posts it to the chat server unless it is a public announcement. Entries that deserialize
        /// to null are skipped.
        /// </summary>
        private void sendUncommittedAllianceActions()
        {
            var actions = ironMatch.Match.AsmodeeMatch.GetUncommittedAllianceActions();
            foreach (var action in actions)
            {
                JSON.Deserialize(action, out SerializableAttributes message);
                if(message != null)
                    ironMatch.LogMessageDispatcher.SendMessage(new GameLogMessage(message));
            }
        }
        
        #region UI methods

        private void blockCameraKeyAndZoom()
        {
            var cameraControl = Finder.FindOrThrow<CameraControlProvider>();
            cameraControl.BlockKeyAndZoom = true;
        }
        
        private void unblockCameraKeyAndZoom()
        {
            var cameraControl = Finder.FindOrThrow<CameraControlProvider>();
            cameraControl.BlockKeyAndZoom = false;
        }

        /// <summary>
        /// Toggle callbacks act only on the toggle turning on, so the one turning off does not
        /// change the feed.
        /// </summary>
        public void Event_SetActiveFeedChat(bool value)
        {
            if (!value) return;
            activeFeed = Feed.Chat;
            //Focus the chat input so that we don't have to move the mouse from messages into the chat input
            chatInput.ActivateInputField();
        }

        public void Event_SetActiveFeedHistory(bool value)
        {
            if (!value) return;
            activeFeed = Feed.History;
        }
        
        public void Event_SetActiveFeedAlliance(bool value)
        {
            if (!value) return;
            activeFeed = Feed.Alliance;
        }

        /// <summary>
        /// Applies a queued feed when the panel opens, unless none is queued or it is already
        /// active.
        /// </summary>
        public void Event_PlaymatChatOpened()
        {
            if(activeFeed != queuedFeed && queuedFeed != Feed.None) ChangeFeed(queuedFeed);
        }

        public void QueueFeedChange(Feed feed)
        {
            queuedFeed = feed;
        }

        /// <summary>
        /// Sets the feed and clears any queued change; for the alliance feed its toggle is also
        /// selected and turned on.
        /// </summary>
        public void ChangeFeed(Feed newFeed)
        {
            activeFeed = newFeed;
            queuedFeed = Feed.None;
            if (newFeed == Feed.Alliance)
            {
                allianceToggle.Select();
                allianceToggle.isOn = true;
            }
        }

        /// <summary>
        /// Subscriptions made here are removed in OnDisable; the disposal handler is added only for
        /// online matches.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            ironMatch = Finder.FindOrThrow<IronBaseMatch>();
            
            if (ironMatch.IsOnline)
            {
                ironMatch.OnMatchDisposed += sendUncommittedAllianceActions;
            }

            AllianceMessenger.OnRebuildComplete += allianceLogFeed.Refresh;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            
            if(ironMatch.IsOnline)
            {
                ironMatch.OnMatchDisposed -= sendUncommittedAllianceActions;
            }
            AllianceMessenger.OnRebuildComplete -= allianceLogFeed.Refresh;
        }

        /// <summary>
        /// Whether the panel opens or closes is decided from the animator's current bool. The
        /// cutscene command runs before each opening, opening blocks camera keys and zoom, and
        /// closing unblocks them and cancels every alliance action handler.
        /// </summary>
        public override void ToggleVisibility()
        {
            var isOpening = !animator.GetBool(ChatOn);

            if (isOpening) tryShowAllianceSystemCutscene();
            
            animator.SetBool(ChatOn, isOpening);

            if (isOpening && activeFeed == Feed.Chat)
            {
                //Focus the chat input so that we don't have to move the mouse from messages into the chat input
                chatInput.ActivateInputField();
            }
            
            if (!isOpening) // closing
            {
                unblockCameraKeyAndZoom();
                foreach (var handler in allianceActionHandlers)
                {
                    handler.Cancel();
                }
            }
            else  // opening
            {
                blockCameraKeyAndZoom();
            }
        }

        /// <summary>
        /// Looks up the match on each call instead of using the field set in OnEnable.
        /// </summary>
        protected override long getGameId()
        {
            return Finder.FindOrThrow<IronBaseMatch>().GameID._ID;
        }

        /// <summary>
        /// Entries from players absent from the match status report are dropped; with no report
        /// every entry passes.
        /// </summary>
        protected override void handleChatMessage(ChatEntryRaw chatEntryRaw)
        {
            var statusReport = ironMatch.Match.AsmodeeMatch.Report;
            if (statusReport != null && statusReport.Players.All(a => a.WWWId != chatEntryRaw.GlobalPlayerID))
            {
                return;
            }
            
            if (isGameLogMessage(chatEntryRaw.CodeSystem))
            {
                JSON.Deserialize(chatEntryRaw.Text, out SerializableAttributes serverLog);
                var serverMessage = new GameLogMessage(serverLog);
                // Reconnect logs, such as the replays sent from Start, are skipped here. Other
                // logs are routed without broadcast and, in online matches, also update the
                // alliance actions.
                if (!serverMessage.IsReconnect())
                {
                    RouteMessage(serverMessage, false);
                    if (ironMatch.IsOnline)
                        ironMatch.Match.AsmodeeMatch.UpdateAllianceActions(serverMessage);
                }
            }
            else
            {
                // Messages with sender id 0 and the local user's own messages do not raise the
                // new-message event, but they are still shown.
                if (chatEntryRaw.GlobalPlayerID != 0 && chatEntryRaw.GlobalPlayerID != CoreApplication.Instance.OAuthGate.UserDetails.UserId)
                {
                    OnNewMessageReceived(MessageType.Chat, null);
                }
                
                var entry = new ChatEntry(chatEntryRaw);
                runChatInterpretation(entry);
                mainChatFeed.PopulateMessage(entry);
            }
        }

        /// <summary>
        /// With broadcast in an online match, the message only goes out through the dispatcher, and
        /// public announcements are also shown in history. Otherwise the log type decides: public
        /// announcements go to history, public logs and private logs for the local player go to the
        /// alliance feed, and other types are dropped.
        /// </summary>
        public void RouteMessage(GameLogMessage message, bool broadcast)
        {
            if(broadcast && ironMatch.IsOnline)
            {
                ironMatch.LogMessageDispatcher.SendMessage(message);
                if (message.GetLogType() == LogTypes.PublicAnnouncement)
                    historyLogFeed.PopulateMessage(message);
                return;
            }

			var forward = false;
            var logType = message.GetLogType();
			switch (logType)
			{
				case LogTypes.PublicAnnouncement:
					historyLogFeed.PopulateMessage(message); //public messages go to history no matter what
                    OnNewMessageReceived(MessageType.History, message);
					break;
                    
				case LogTypes.Public:
					forward = true;
					break;

				case LogTypes.Private:
					var localPlayerId = ironMatch.GetLocalPlayerEntity().OwningPlayerID;
					if (localPlayerId == message.GetReceiver())
						forward = true;
                    break;
			}

            if (!forward) return;
            
            allianceLogFeed.PopulateMessage(message);
            if (ironMatch.IsOnline)
                ironMatch.Match.AsmodeeMatch.UpdateAllianceActions(message);
            // Public logs are reported as PactResponse and forwarded private ones as Alliance.
            OnNewMessageReceived(logType == LogTypes.Public ? MessageType.PactResponse : MessageType.Alliance, message);
        }

        /// <summary>
        /// Messages sent from this menu carry the playmat code, which the lobby menu filters out.
        /// </summary>
        protected override int getMessageCode()
        {
            return ChatCodes.PlaymatChatCode;
        }

        private void tryShowAllianceSystemCutscene()
        {
            CommandUtil.Execute(new ShowCutSceneCommand("AllianceSystem"));
        }
        #endregion
    }
}
