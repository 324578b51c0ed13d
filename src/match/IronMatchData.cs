/*
 * Keeps two parallel copies of a match's entities and feeds each incoming game message to both.
 * The animation copy is driven by commands. Its first sequence message must be the serialized game
 * state, which builds both copies. Later messages are parsed into sequence commands and played
 * through a coroutine-driven command queue, except game-log effects, which run at once. The
 * selection copy applies entity adds, introductions, moves, removals and attribute changes
 * immediately. GameOver and TimeUp record how the match ended, for the owning match component's
 * analytics.
 */
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System;
using Canis;
using Canis.entities;
using Canis.events;
using Canis.json;
using Canis.networking.scoring;
using Canis.messages;
using Canis.messages.effect;
using Canis.messages.sequence;
using Canis.networking.messages;
using Canis.utils.ids;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.data.composition;
using solnerex.core.match;
using solnerex.core.match.commands;
using solnerex.core.match.data;
using solnerex.core.match.sequence;
using solnerex.core.match.sequence.commands;
using iron.asmodee.analytics;
using iron.data;
using iron.match.commands;
using iron.match.sequence.commands;
using iron.match.sequence;
using IronCanis.match;
using iron.match.sequence.effects;
using iron.match.renderers;
using iron.match.components;
using iron.match.entities;
using IronCanis.archetypes.cardArchs.Vassals;
using IronCanis.archetypes;
using IronCanis.match.entities;
using IronCanis.data.sequence.names;
using IronCanis.data;
using IronCanis.data.attributes;
using IronCanis.networking.messages.effect;
using IronCanis.networking.messages;
using Logging;
using Networking.selection.messages.outgoing;
using UnityEngine;

namespace iron.match
{
    public class IronMatchData
    {
        private readonly SequenceParser sequenceParser;
        private readonly SequenceCommandFactory sequenceCommandFactory;
        private readonly MatchCommandQueue matchCommandQueue;

        public IronMatchData()
        {
            sequenceParser = new SequenceParser(false);
            // Message commands get the predicate below, which drops SelectionFinished messages.
            sequenceCommandFactory = new SequenceCommandFactory(new IronSequenceCommands(), new MessageCommands(ignoredMessagePredicate));
            matchCommandQueue = new MatchCommandQueue();
        }

        public IronEntities AnimationEntities { get; private set; }
        
        public IronEntities SelectionEntities { get; private set; }

        public bool GameOver { get; private set; }

        public bool Initialized { get; private set; }

        public bool TimeUp { get; private set; }

        /// <summary>
        /// Both copies are built from the same serialized entities. The flags are reset, so a new
        /// state starts a game that is not over.
        /// </summary>
        public void Initialize(SerializedGameState state)
        {
            AnimationEntities = new IronEntities(state.PlayerAccounts, state.Entities);
            SelectionEntities = new IronEntities(state.PlayerAccounts, state.Entities);
            Initialized = true;
            GameOver = false;
            TimeUp = false;
        }

        /// <summary>
        /// The given MonoBehaviour hosts the queue's coroutine.
        /// </summary>
        public void StartProcessing(MonoBehaviour coroutineHost)
        {
            matchCommandQueue.StartProcessing(coroutineHost);
        }

        public void StopProcessing()
        {
            matchCommandQueue.StopProcessing();
        }

        public void Apply(IGameMessage message)
        {
            // Animation goes first because it creates both entity sets on the first message. The
            // selection side then finds SelectionEntities in place, and for that first message it
            // matches no case.
            applyToAnimation(message);
            applyToSelection(message);
        }

        public void SetGameOver() { GameOver = true; }

        public void SetTimeUp()
        {
            // Time-up also marks the game as over.
            GameOver = true;
            TimeUp = true;
        }

        private void applyToAnimation(IGameMessage message)
        {
            if (message is SequenceMessage sequenceMessage)
            {
                if (Initialized)
                {
                    if (sequenceMessage.Msg is EffectPlayed evt)
                    {
                        if (evt.EffectMessage is GameLogEffectMessage gameLogEffectMessage)
                        {
                            var message2 = gameLogEffectMessage.message;
                            // A game-log effect executes immediately, bypassing the queue, even
                            // when its log message is null. Only who-has-priority logs fall
                            // through to the queued path.
                            if (message2 == null || message2.GetLogType() != LogTypes.WhoHasPriority)
                            {
                                var command2 =
                                    sequenceCommandFactory.GetCommand(
                                        new SequenceElement(sequenceMessage.Msg));
                                CommandUtil.Execute(command2);
                                return;
                            }
                        }
                    }
                    
                    sequenceParser.Enqueue(sequenceMessage); 
                    // A command is dequeued and queued only when the parser holds exactly this one
                    // element after the enqueue.
                    if (sequenceParser.Count ==1)
                    {
                        var command = sequenceCommandFactory.GetCommand(sequenceParser.Dequeue());
                        matchCommandQueue.Enqueue(command);
                    }
                }
                else
                {
                    // Before initialization, any sequence message other than SerializedGameState
                    // throws.
                    switch (sequenceMessage.Msg)
                    {
                        case SerializedGameState serializedGameState:
                            Initialize(serializedGameState);
                            break;
                        default:
                            throw new InvalidOperationException("First message must be SerializedGameState " + sequenceMessage.Msg);
                    }
                }
            }
            else
            {
                // Non-sequence messages are dropped here, but applyToSelection still sees them.
                UnityEngine.Debug.LogWarning("Dropping unhandled message " + message.GetType().FullName);
            }
        }

        private void applyToSelection(IGameMessage message)
        {
            if (message is SequenceMessage sequenceMessage)
            {
                // Sequence wrappers are unwrapped so the entity messages inside them match below.
                // Any other message type is ignored.
                message = sequenceMessage.Msg;
            }
            switch (message)
            {
                case EntityAdded msg:
                    SelectionEntities.Add(msg.EntityID, msg.OwningPlayerID, msg.ParentEntityID);
                    break;
                case EntityIntroduced msg:
                    SelectionEntities.Introduce(msg.EntityID, msg.EntityName, msg.AttributeMap);
                    break;
                case EntityMoved msg:
                    // Reparents the entity under the destination in the selection copy.
                    SelectionEntities[msg.DestinationID].AddChild(SelectionEntities[msg.EntityID]);
                    break;
                case EntityDestroyed msg:
                    SelectionEntities.Remove(msg.EntityID);
                    break;
                case AttributeModified msg:
                    SelectionEntities.ModifyAttribute(msg.EntityID, msg.Attribute);
                    break;
            }
        }

        private static bool ignoredMessagePredicate(object msg)
        {
            
            // Sometimes instead of a StartSelectionEvent or a TimedSelectionEvent, the game receives a SelectionFinished from the backend during my
            // turn, which for some reason causes the client to disable. The StartSelection and the TimedSelectionEvents are still received during
            // that time. This is a workaround to prevent this from happening. It should be fixed in the backend, but as this is the workaround until then.
            return msg is SelectionFinished;
        }
    }
}
