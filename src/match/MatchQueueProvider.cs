/*
 * Buffers incoming network events per game, so each match component pulls its own messages in
 * arrival order. Events that are not game messages are ignored, a queue is created on a game's
 * first message, and RemoveGame discards the queue together with anything still in it.
 */
using System.Collections.Generic;
using Canis.json.events;
using Canis.messages;
using Canis.utils.ids;
using UnityEngine;

namespace iron.match
{
    public class MatchQueueProvider : MonoBehaviour
    {
        private readonly Dictionary<GameID, Queue<IGameMessage>> gameQueues = new Dictionary<GameID, Queue<IGameMessage>>();

        public void Queue(NetworkMessageEvent evt)
        {
            if (evt is IGameMessage message)
            {
                if (!gameQueues.TryGetValue(message.GameID, out var messages))
                {
                    messages = new Queue<IGameMessage>();
                    gameQueues.Add(message.GameID, messages);
                }
                messages.Enqueue(message);
            }
        }

        /// <summary>
        /// Returns false with a null message when the game has no queue or its queue is empty,
        /// which ends Update's drain loop.
        /// </summary>
        public bool Dequeue(GameID gameID, out IGameMessage message)
        {
            if (gameQueues.TryGetValue(gameID, out var messages) && messages.Count > 0)
            {
                message = messages.Dequeue();
                return true;
            }
            message = null;
            return false;
        }

        public void RemoveGame(GameID gameID)
        {
            gameQueues.Remove(gameID);
        }
    }
}
