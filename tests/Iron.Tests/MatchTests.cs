using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Canis.json.events;
using Canis.messages;
using Canis.messages.sequence;
using Canis.utils.ids;
using iron.match;
using iron.match.commands;
using iron.match.sequences;
using solnerex.core.commands;
using UnityEngine;
using Xunit;

namespace Iron.Tests
{
    public class MatchTests : IDisposable
    {
        private readonly List<string> log = new List<string>();

        public MatchTests()
        {
            Engine.Reset();
        }

        public void Dispose()
        {
            Engine.Reset();
        }

        private IEnumerator step(string name, int frames)
        {
            log.Add(name + "+");
            for (int i = 0; i < frames; i++)
            {
                yield return null;
            }
            log.Add(name + "-");
        }

        private static GenericSequence sequence(string name, params Command[] commands) =>
            new GenericSequence(new SequenceID(1), name, commands.ToList());

        [Fact]
        public void CommandQueueHoldsLaterSequencesWhileABlockingOneRuns()
        {
            var host = new GameObject("PersistDuringMatch").AddComponent<MatchQueueProvider>();
            var queue = new MatchCommandQueue();
            queue.StartProcessing(host);

            queue.Enqueue(sequence("A", new IronExecuteEnumerator(step("a", 3), blocking: true)));
            queue.Enqueue(sequence("B", new IronExecuteEnumerator(step("b", 3))));
            queue.Enqueue(sequence("C", new IronExecuteEnumerator(step("c", 1))));
            Engine.RunUntil(() => log.Count == 6, 20);

            // B waits for the blocking A; C, like B not blocking, runs beside B.
            Assert.Equal(new[] { "a+", "a-", "b+", "c+", "c-", "b-" }, log);
            Assert.Throws<InvalidOperationException>(() => queue.StartProcessing(host));
        }

        [Fact]
        public void QueueProviderKeepsEachGamesMessagesInOrderUntilTheGameIsRemoved()
        {
            var provider = new GameObject("MatchQueue").AddComponent<MatchQueueProvider>();
            var game = new GameID(7);
            var first = new SequenceMessage { GameID = game };
            var second = new SequenceMessage { GameID = game };

            provider.Queue(first);
            provider.Queue(new SequenceMessage { GameID = new GameID(8) });
            provider.Queue(second);

            Assert.True(provider.Dequeue(game, out IGameMessage message));
            Assert.Same(first, message);
            Assert.True(provider.Dequeue(game, out message));
            Assert.Same(second, message);
            Assert.False(provider.Dequeue(game, out message));

            provider.RemoveGame(new GameID(8));
            Assert.False(provider.Dequeue(new GameID(8), out message));
        }
    }
}
