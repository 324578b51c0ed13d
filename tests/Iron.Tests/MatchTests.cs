using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Canis.attributes;
using Canis.messages;
using Canis.messages.effect;
using Canis.messages.sequence;
using Canis.utils.ids;
using iron.asmodee;
using iron.match;
using iron.match.commands;
using iron.match.sequences;
using iron.match.ui;
using iron.scenes;
using IronCanis.data;
using IronCanis.data.attributes;
using IronCanis.match;
using IronCanis.networking.messages.effect;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.match;
using solnerex.core.match.commands;
using solnerex.core.match.sequence;
using solnerex.core.match.sequence.commands;
using solnerex.core.settings.playerPrefs.definitions;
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
        public void StartedOfflineMatchPlaysOnThePlaymatWithBothTreesBuiltFromTheFirstState()
        {
            new GameObject("CoreApplication").AddComponent<SOLNEREXCoreApplication>();
            var kept = new GameObject("Managers");
            kept.AddComponent<iron.asmodee.analytics.MatchAnalyticsManager>();
            kept.AddComponent<iron.asmodee.analytics.ScreenDisplayAnalyticsManager>();
            kept.AddComponent<PlayerHudController>();
            UnityEngine.Object.DontDestroyOnLoad(kept);
            var local = new AccountID(7);
            var initData = new IronMatchInitData(new GameID(3)) { scenarioID = "Campaign01" };
            initData.AddIronPlayer(new IronPlayerMatchInitData("Me", local) { StartingHouse = FamilyHouses.Stark });
            initData.AddIronPlayer(new IronPlayerMatchInitData(1, new AccountID(8)) { StartingHouse = FamilyHouses.Lannister });

            CommandUtil.Execute(new StartOfflineMatch(initData, local));
            Assert.True(Engine.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == SceneNames.Playmat, 300));
            Assert.True(Engine.RunUntil(() => Finder.TryFind<EntitiesProvider>() != null, 10));

            var match = Finder.FindOrThrow<IronBaseMatch>();
            foreach (var tree in new[] { match.MatchData.AnimationEntities, match.MatchData.SelectionEntities })
            {
                var seats = tree.Playmat.Children.Where(p => p.OwningPlayerID != null).Select(p => (p.OwningPlayerID, p.GetAttributeValue(IronAttributes.House, FamilyHouses.None)));
                Assert.Equal(new[] { (local, FamilyHouses.Stark), (new AccountID(8), FamilyHouses.Lannister) }, seats);
            }
            Assert.NotSame(match.MatchData.AnimationEntities.Playmat, match.MatchData.SelectionEntities.Playmat);
        }

        // Issue 5 job 7 / issue 9 job 4: quitting an offline match from the in-match settings menu leaves at once
        // through LeaveGameCommand: curtain dropped, the match stopped in analytics, the match marked over.
        [Fact]
        public void QuitToMenuFromTheSettingsMenuLeavesAnOfflineMatchAtOnce()
        {
            StartedOfflineMatchPlaysOnThePlaymatWithBothTreesBuiltFromTheFirstState();
            var curtainAnimator = new GameObject("Curtain").AddComponent<Animator>();
            PromptTests.Set(curtainAnimator.gameObject.AddComponent<iron.match.animation.PlaymatCurtain>(), "anim", curtainAnimator);
            new GameObject("Audio").AddComponent<LotusAudioController>();
            var menu = new GameObject("Settings").AddComponent<iron.ui.IronSettingsMenu>();

            menu.Event_QuitToMenu();
            Engine.Step();

            Assert.True(curtainAnimator.GetBool("On"));
            Assert.True(Finder.FindOrThrow<IronBaseMatch>().LeavingPlaymat);
            Assert.Contains(AsmodeeNet.Foundation.CoreApplication.Instance.AnalyticsManager.Events, e => e.Key == "MATCH_STOP");
        }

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

        // The match's wiring of a message stream: parsed into sequences, turned into commands by their
        // [SequenceCommandConstructor] / [MessageCommandConstructor], run by the queue.
        internal static System.Action<IGameMessage> matchStream()
        {
            var queue = new MatchCommandQueue();
            queue.StartProcessing(new GameObject("PersistDuringMatch").AddComponent<MatchQueueProvider>());
            var parser = new SequenceParser(false);
            var factory = new SequenceCommandFactory(new IronSequenceCommands(), new MessageCommands(message => false));
            return message =>
            {
                parser.Enqueue(new SequenceMessage { Msg = message });
                if (parser.Count == 1)
                {
                    queue.Enqueue(factory.GetCommand(parser.Dequeue()));
                }
            };
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ASequenceOfEffectsRunsAsItsCommandsOnceItEnds(bool flavorMuted)
        {
            var hud = new GameObject("PlayerHud").AddComponent<PlayerHudController>();
            var hudAnimator = hud.gameObject.AddComponent<Animator>();
            PromptTests.Set(hud, "hudAnimators", new List<Animator> { hudAnimator });
            // A pref the game knows, keyed by the log flavor.
            BoolPrefDefinition.SystemPref("HudTips").Set(flavorMuted);
            var flavor = new MutableAttribute<string>(IronAttributes.GameLogFlavor) { Value = "HudTips" };
            var attributes = new MutableAttributes();
            attributes.Set(flavor);
            var arrive = matchStream();

            arrive(new SequenceStarted { SequenceID = new SequenceID(3), Name = "PreferencedSequence", Attributes = attributes });
            arrive(new EffectPlayed { EffectMessage = new SetHudVisibilityEffect() });
            Engine.Step();
            Assert.False(hudAnimator.GetBool("RevealUI"));

            arrive(new SequenceEnded { SequenceID = new SequenceID(3) });
            Engine.RunUntil(() => hudAnimator.GetBool("RevealUI"), 10);

            // A sequence whose log flavor the player muted skips its children.
            Assert.Equal(!flavorMuted, hudAnimator.GetBool("RevealUI"));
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
