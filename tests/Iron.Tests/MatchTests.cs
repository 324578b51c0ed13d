/*
 * Tests running whole matches in the engine test harness. The static helpers boot the program and
 * start an offline match through StartOfflineMatch. They then run frames until the playmat scene
 * holds entities, and build the playmat objects (HUD, curtain, settings menu) with their private
 * fields set through PromptTests.Set. The facts check seats in both entity trees, HUD reveal, how
 * attribute changes reach each tree, session writes, quitting and resigning, and saving and
 * continuing a skirmish. The queue facts use a message-stream wiring and the shared log of "+" and
 * "-" markers from step coroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Canis.attributes;
using Canis.entities;
using Canis.messages;
using Canis.messages.effect;
using Canis.messages.sequence;
using Canis.utils.ids;
using iron.asmodee;
using iron.client.prompt;
using iron.client.prompt.behaviours;
using iron.match.create;
using iron.match.entities;
using iron.match.selection;
using iron.match.selection.hinting;
using iron.ui;
using iron.util;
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
using solnerex.core.session;
using solnerex.core.match;
using solnerex.core.match.commands;
using solnerex.core.match.sequence;
using solnerex.core.match.sequence.commands;
using solnerex.core.settings.playerPrefs.definitions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Iron.Tests
{
    public class MatchTests : EngineTest
    {
        /// <summary>
        /// The account seated as the local player by startCampaign; the seat assertions compare
        /// against it.
        /// </summary>
        private static readonly AccountID local = new AccountID(7);
        /// <summary>
        /// Filled by step coroutines; the queue test compares its exact order to see which
        /// sequences overlapped.
        /// </summary>
        private readonly List<string> log = new List<string>();

        /// <summary>
        /// Logs name+"+" on its first move, yields null once per frame for the given count, then
        /// logs name+"-"; step("a", 3) spans three frames between "a+" and "a-", and a count of 0
        /// logs both on the same move.
        /// </summary>
        private IEnumerator step(string name, int frames)
        {
            log.Add(name + "+");
            for (int i = 0; i < frames; i++)
            {
                yield return null;
            }
            log.Add(name + "-");
        }

        /// <summary>
        /// Every sequence built here gets SequenceID 1, and its commands are copied into a new
        /// list.
        /// </summary>
        private static GenericSequence sequence(string name, params Command[] commands) =>
            new GenericSequence(new SequenceID(1), name, commands.ToList());

        // Runs frames until the match plays on the playmat (it starts on the frames after the scene loads),
        // whose scene holds the selection.
        internal static IronBaseMatch playmat()
        {
            // Both the Playmat scene name and an EntitiesProvider must appear within 300 frames,
            // or the assertion fails.
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == SceneNames.Playmat && Finder.TryFind<EntitiesProvider>() != null, 300));
            // A condition that is never met makes RunUntil run its full 5 frames, giving the match
            // its start frames.
            Engine.RunUntil(() => false, 5);
            // The selection provider and the gesture hint manager share one object, created only
            // after those frames.
            new GameObject("Selection").AddComponent<SelectionProvider>().gameObject.AddComponent<GestureHintManager>();
            return Finder.FindOrThrow<IronBaseMatch>();
        }

        // The playmat scene's HUD, with a HUD animator and a player-panel animator.
        internal static PlayerHudController hud() => LandingTests.Add<PlayerHudController>("PlayerHud", null, h =>
        {
            // The HUD animator sits on the controller's own object, so tests reach it with
            // GetComponent<Animator>; the player-panel animator lives on a separate object.
            PromptTests.Set(h, "hudAnimators", new List<Animator> { h.gameObject.AddComponent<Animator>() });
            PromptTests.Set(h, "playerAnimators", new List<Animator> { new GameObject("PlayerPanel").AddComponent<Animator>() });
        });

        // The playmat scene's curtain and its animator.
        internal static Animator curtain()
        {
            var animator = new GameObject("Curtain").AddComponent<Animator>();
            // The curtain component's "anim" field is the returned animator, so callers read the
            // curtain's "On" bool from it.
            PromptTests.Set(animator.gameObject.AddComponent<iron.match.animation.PlaymatCurtain>(), "anim", animator);
            return animator;
        }

        // The in-match settings menu, closed in the playmat scene beside the audio controller that starts with the
        // scene, opened from its button on a later frame: it opens on its default tab.
        internal static IronSettingsMenu settingsMenu(out Animator curtain)
        {
            curtain = MatchTests.curtain();
            new GameObject("Audio").AddComponent<LotusAudioController>();
            var menu = new GameObject("Settings");
            // The menu stays inactive while components and fields are added, so its activation
            // logic runs only on SetActive(true), with every field wired.
            menu.SetActive(false);
            var settings = menu.AddComponent<IronSettingsMenu>();
            var tab = menu.AddComponent<UnityEngine.UI.Toggle>();
            PromptTests.Set(settings, "anim", menu.AddComponent<Animator>());
            PromptTests.Set(settings, "tabToggles", new List<UnityEngine.UI.Toggle> { tab });
            PromptTests.Set(settings, "defaultMenuToggle", tab);
            // One frame passes with the menu closed before it opens.
            Engine.Step();

            menu.SetActive(true);
            // Opening the menu turns on and selects the default tab toggle.
            Assert.True(tab.isOn && tab.Selected);
            return settings;
        }

        internal static IronBaseMatch startCampaign(Action<IronMatchInitData> setUp = null)
        {
            LandingTests.Boot();
            // The scenario ID also names the save file that the resign test checks through
            // IronPaths.GetGamePath.
            var initData = new IronMatchInitData(new GameID(3)) { scenarioID = "Campaign01" };
            initData.AddIronPlayer(new IronPlayerMatchInitData("Me", local) { StartingHouse = FamilyHouses.Stark });
            // This seat is built from a number instead of a name, and the seat assertions expect
            // it to be marked as an AI player.
            initData.AddIronPlayer(new IronPlayerMatchInitData(1, new AccountID(8)) { StartingHouse = FamilyHouses.Lannister });
            // Callers may change the init data before the match starts; passing null leaves it as
            // built.
            setUp?.Invoke(initData);
            CommandUtil.Execute(new StartOfflineMatch(initData, local));
            return playmat();
        }

        /// <summary>
        /// Keeps the playmat's children that have an owning player, in child order, and maps each
        /// to (owner, House defaulting to None, IsAIPlayer defaulting to false).
        /// </summary>
        private static (AccountID, FamilyHouses, bool)[] seats(Entities tree) => tree.Playmat.Children.Where(p => p.OwningPlayerID != null)
            .Select(p => (p.OwningPlayerID, p.GetAttributeValue(IronAttributes.House, FamilyHouses.None), p.GetAttributeValue(TCAttributes.IsAIPlayer, false))).ToArray();

        [Fact]
        public void StartedOfflineMatchPlaysOnThePlaymatWithBothTreesBuiltFromTheFirstState()
        {
            var match = startCampaign();

            foreach (var tree in new[] { match.MatchData.AnimationEntities, match.MatchData.SelectionEntities })
            {
                Assert.Equal(new[] { (local, FamilyHouses.Stark, false), (new AccountID(8), FamilyHouses.Lannister, true) }, seats(tree));
            }
            // The two trees hold separate playmat entities, so one can change before the other.
            Assert.NotSame(match.MatchData.AnimationEntities.Playmat, match.MatchData.SelectionEntities.Playmat);
        }

        [Fact]
        public void PlaymatHudStartsHiddenInANewMatchAndTheHudEffectRevealsIt()
        {
            var match = startCampaign();
            var hudAnimator = Finder.FindOrThrow<PlayerHudController>().GetComponent<Animator>();
            Assert.False(hudAnimator.GetBool("RevealUI"));

            match.Match.Send(new EffectPlayed { EffectMessage = new SetHudVisibilityEffect() });

            Assert.True(Engine.RunUntil(() => hudAnimator.GetBool("RevealUI"), 20));
        }

        [Fact]
        public void AttributeChangeSentByTheRulesEngineReachesTheSelectionTreeAtOnceAndThenTheAnimationTree()
        {
            var match = startCampaign();
            var playmat = match.MatchData.SelectionEntities.Playmat;

            // OnTurn is set to 4 on the selection tree's playmat; the animation tree's playmat is
            // a different entity, checked separately below.
            match.Match.Send(new AttributeModified { EntityID = playmat.EntityID, Attribute = TCAttributes.OnTurn.Factory((int?)4) });
            Engine.Step();

            // One frame is enough for the selection tree; the animation tree gets up to 10 frames.
            Assert.Equal(4, playmat.GetAttributeValue(TCAttributes.OnTurn, 0));
            Assert.True(Engine.RunUntil(() => match.MatchData.AnimationEntities.Playmat.GetAttributeValue(TCAttributes.OnTurn, 0) == 4, 10));
        }

        // The selection answers through the match as its session writer.
        [Fact]
        public void AResponseWrittenThroughTheSessionWriterReachesTheRulesEngine()
        {
            var match = startCampaign();
            ISessionWriter writer = Finder.FindOrThrow<SelectionProvider>().SessionWriter;

            writer.Write("response");

            // Written holds each write in order, so a single write gives a one-element array.
            Assert.Equal(new object[] { "response" }, match.Match.Written);
        }

        // Quitting an offline match from the in-match settings menu leaves at once
        // through LeaveGameCommand: curtain dropped, the match stopped in analytics, the match marked over.
        [Fact]
        public void QuitToMenuFromTheSettingsMenuLeavesAnOfflineMatchAtOnce()
        {
            var match = startCampaign();

            settingsMenu(out Animator curtainAnimator).Event_QuitToMenu();
            Engine.Step();

            Assert.True(curtainAnimator.GetBool("On"));
            Assert.True(match.LeavingPlaymat);
            // end_reason "stopped" marks a quit, as opposed to the "resign" recorded by a forfeit.
            Assert.Equal("stopped", lastEvent("MATCH_STOP")["end_reason"]);
        }

        /// <summary>
        /// Picks the latest analytics event with that key; Last throws if no such event was logged.
        /// </summary>
        internal static Dictionary<string, object> lastEvent(string name) =>
            AsmodeeNet.Foundation.CoreApplication.Instance.AnalyticsManager.Events.Last(e => e.Key == name).Value;

        [Fact]
        public void ResignedOfflineMatchIsALossWhoseSaveIsDeletedOnTheWayBackToLanding()
        {
            var match = startCampaign();
            // A write through the match saves it, creating the scenario's save file.
            match.Write("move");
            Assert.True(File.Exists(IronPaths.GetGamePath("Campaign01")));
            bool disposed = false;
            match.OnMatchDisposed += () => disposed = true;
            // The forfeit confirmation appears in the application-scope prompter.
            var prompter = PromptTests.Prompter(IronModalScope.Application);

            settingsMenu(out _).Event_ForfeitGame();
            Engine.Step();
            // Answering choice 1 goes ahead with the resignation, which disposes the match,
            // deletes its save and loads Landing.
            PromptTests.Shown<GenericPromptBehaviour>(prompter).Event_Resolve(1);
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == SceneNames.Landing, 300));

            Assert.True(disposed);
            Assert.False(File.Exists(IronPaths.GetGamePath("Campaign01")));
            Assert.Equal(("resign", "loss"), (lastEvent("MATCH_STOP")["end_reason"], lastEvent("MATCH_STOP")["player_result"]));
        }

        // A skirmish started from the program's boot (its start logged) as the create-match screen starts it, with the
        // signed-in account seated, saved on each write (the spinner shows), quit, and continued from that screen.
        [Fact]
        public void SavedSkirmishIsContinuedFromItsSavedSeatsAndEachSaveShowsTheSpinner()
        {
            LandingTests.Boot();
            // The local account is the authenticated player's id after boot, so the resumed match
            // can seat the same account.
            var me = new AccountID(AsmodeeNet.Foundation.CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.AuthenticatedPlayer.WWWId);
            var initData = new IronMatchInitData(new GameID(12));
            // The Skirmish option sends saves to SkirmishSavePath, not to a per-scenario path.
            initData.AddOption("Skirmish", "True");
            initData.AddIronPlayer(new IronPlayerMatchInitData("Me", me) { StartingHouse = FamilyHouses.Tyrell });
            initData.AddIronPlayer(new IronPlayerMatchInitData(2, new AccountID(9)) { StartingHouse = FamilyHouses.Greyjoy });
            CommandUtil.Execute(new StartOfflineMatch(initData, me));
            var match = playmat();
            Assert.Equal("solo", lastEvent("MATCH_START")["game_mode"]);
            // The first effect anchor named SaveSpinner; a save shows up as one child added under
            // it.
            var anchor = MatchAnimationTests.effects("SaveSpinner")[0];
            Engine.Step();

            match.Write("move");
            Assert.True(Engine.RunUntil(() => anchor.transform.childCount == 1, 10));
            Assert.True(File.Exists(IronPaths.SkirmishSavePath));
            settingsMenu(out _).Event_QuitToMenu();
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == SceneNames.Landing, 300));
            // The create-match screen needs a subscription provider in its createMatchProvider
            // field; StartSkirmishMatch then continues from the saved file.
            LandingTests.Add<CreateMatchController>("CreateMatch", null, c => PromptTests.Set(c, "createMatchProvider", c.gameObject.AddComponent<SubscriptionProvider>()))
                .StartSkirmishMatch();
            var resumed = playmat();

            // A match loaded from a save reports IsReconnect.
            Assert.True(resumed.IsReconnect);
            Assert.Equal(new[] { (me, FamilyHouses.Tyrell, false), (new AccountID(9), FamilyHouses.Greyjoy, true) }, seats(resumed.MatchData.SelectionEntities));
            Assert.Equal(FamilyHouses.Tyrell, resumed.GetLocalPlayerEntity().GetAttributeValue(IronAttributes.House, FamilyHouses.None));
            // A continued game starts with the playmat's HUD shown.
            Assert.True(Finder.FindOrThrow<PlayerHudController>().GetComponent<Animator>().GetBool("RevealUI"));
        }

        [Fact]
        public void CommandQueueHoldsLaterSequencesWhileABlockingOneRuns()
        {
            // The host object's name matches the one the match uses for its queue provider.
            var host = new GameObject("PersistDuringMatch").AddComponent<MatchQueueProvider>();
            var queue = new MatchCommandQueue();
            queue.StartProcessing(host);

            queue.Enqueue(sequence("A", new IronExecuteEnumerator(step("a", 3), blocking: true)));
            queue.Enqueue(sequence("B", new IronExecuteEnumerator(step("b", 3))));
            queue.Enqueue(sequence("C", new IronExecuteEnumerator(step("c", 1))));
            // Runs up to 20 frames until all three sequences have logged both markers.
            Engine.RunUntil(() => log.Count == 6, 20);

            // B waits for the blocking A; C, like B not blocking, runs beside B.
            Assert.Equal(new[] { "a+", "a-", "b+", "c+", "c-", "b-" }, log);
            // A queue that is already processing refuses a second StartProcessing.
            Assert.Throws<InvalidOperationException>(() => queue.StartProcessing(host));
        }

        // The match's wiring of a message stream: parsed into sequences, turned into commands by their
        // [SequenceCommandConstructor] / [MessageCommandConstructor], run by the queue.
        internal static System.Action<IGameMessage> matchStream()
        {
            var queue = new MatchCommandQueue();
            queue.StartProcessing(new GameObject("PersistDuringMatch").AddComponent<MatchQueueProvider>());
            // The parser groups messages by their sequence, so a sequence becomes available only
            // after its SequenceEnded; the effect test relies on this.
            var parser = new SequenceParser(false);
            // The message-command predicate rejects every message.
            var factory = new SequenceCommandFactory(new IronSequenceCommands(), new MessageCommands(message => false));
            return message =>
            {
                parser.Enqueue(new SequenceMessage { Msg = message });
                // Count is one only when the message just added completed a sequence; that
                // sequence is then turned into a single command and queued.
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
            var hudAnimator = hud().GetComponent<Animator>();
            // A pref the game knows, keyed by the log flavor.
            BoolPrefDefinition.SystemPref("HudTips").Set(flavorMuted);
            var flavor = new MutableAttribute<string>(IronAttributes.GameLogFlavor) { Value = "HudTips" };
            var attributes = new MutableAttributes();
            attributes.Set(flavor);
            var arrive = matchStream();

            // Sequence 3 opens here; the effect that follows is its child.
            arrive(new SequenceStarted { SequenceID = new SequenceID(3), Name = "PreferencedSequence", Attributes = attributes });
            arrive(new EffectPlayed { EffectMessage = new SetHudVisibilityEffect() });
            Engine.Step();
            // While sequence 3 is still open, its effect has not run.
            Assert.False(hudAnimator.GetBool("RevealUI"));

            arrive(new SequenceEnded { SequenceID = new SequenceID(3) });
            // The result is not asserted, because a muted sequence never reveals the HUD and the
            // loop then runs all 10 frames.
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

            // Messages for game 8 are queued in between, and must not disturb game 7's order.
            provider.Queue(first);
            provider.Queue(new SequenceMessage { GameID = new GameID(8) });
            provider.Queue(second);

            Assert.True(provider.Dequeue(game, out IGameMessage message));
            Assert.Same(first, message);
            Assert.True(provider.Dequeue(game, out message));
            Assert.Same(second, message);
            // Once game 7's messages are taken, Dequeue returns false.
            Assert.False(provider.Dequeue(game, out message));

            // Removing a game drops its queued messages, so game 8's message can no longer be
            // dequeued.
            provider.RemoveGame(new GameID(8));
            Assert.False(provider.Dequeue(new GameID(8), out message));
        }
    }
}
