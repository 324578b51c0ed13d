/*
 * Routes a game log message to the playmat chat. When the requester is an AI player, it also turns
 * accepted support or alliance requests into pact-formed messages. It can be built from an effect
 * message through the message-command constructor, or directly from a log message. It is
 * non-blocking, so while it waits for the chat menu or the setup phase it does not by itself stop
 * the queue from starting other commands.
 */
using System.Collections;
using Canis;
using Canis.attributes;
using iron.chat;
using solnerex.core;
using solnerex.core.data.composition;
using solnerex.core.match.commands;
using IronCanis.data.attributes;
using IronCanis.match;
using IronCanis.networking.messages.effect;

namespace iron.match.commands
{
    public class GameLogEffectMessageCommand : IronMatchCommand
    {
        private readonly GameLogMessage logMessage;
        
        [MessageCommandConstructor(IsOverride = true)]
        public GameLogEffectMessageCommand(GameLogEffectMessage message) {
            logMessage = message.message;
        }
        
        /// <summary>
        /// Lets a log message be routed without an effect message wrapping it.
        /// </summary>
        public GameLogEffectMessageCommand(GameLogMessage message) {
            logMessage = message;
        }

        protected override IEnumerator execute() {
            //log to chat 
            var chatMenu = Finder.TryFind<iron.chat.PlaymatChatMenu>();
            // Polls once per frame until the chat menu can be found. The command stays running for
            // as long as it is missing.
            while (chatMenu == null) {
                chatMenu = Finder.TryFind<iron.chat.PlaymatChatMenu>();
                yield return null;
            }

            var iron = Finder.FindOrThrow<IronBaseMatch>();
            var requester = iron.MatchData.AnimationEntities.GetPlayerByAccount(logMessage.GetRequester());
            var receiver = iron.MatchData.AnimationEntities.GetPlayerByAccount(logMessage.GetReceiver());

            var requesterIsAIPlayer = requester?.GetAttribute(TCAttributes.IsAIPlayer).Value ?? false;
            var receiverIsAIPlayer = receiver?.GetAttribute(TCAttributes.IsAIPlayer).Value ?? false; 

            // The transient display is hidden only when neither party is an AI player. A player
            // not found by account counts as not AI.
            var hideTransientDisplay = requesterIsAIPlayer || receiverIsAIPlayer ? false : true;
            chatMenu.RouteMessage(logMessage, hideTransientDisplay);

            if (requesterIsAIPlayer)
            {
                var selectionPhaseAttr = iron.MatchData.AnimationEntities.Playmat.GetAttribute(IronCanis.data.attributes.IronAttributes.SelectionPhase);
                
                while (selectionPhaseAttr.Value == (int)IronCanis.data.Phases.NotReady) // Wait until out of setup state before attempting to send pact messages
                {
                    yield return null;
                }

                // Only the AcceptSupport and AcceptAlliance flavors form a pact, passing requester
                // and receiver in that order. Any other flavor only reaches the chat.
                switch (logMessage.GetFlavor())
                {
                    case "AcceptSupport":
                        AllianceMessenger.SendPactFormed(logMessage.GetRequester(), logMessage.GetReceiver(),
                            AllianceMessenger.PactType.Support);
                        break;
                    case "AcceptAlliance":
                        AllianceMessenger.SendPactFormed(logMessage.GetRequester(), logMessage.GetReceiver(),
                            AllianceMessenger.PactType.Alliance);
                        break;
                }
            }
        }

        public override bool Blocking => false;
    }
}
