/*
 * Tests that drive the client's cutscene system through the test engine. Each test builds a
 * CutScene on a holder object from step components added in play order and steps the engine once.
 * It then plays the cutscene from a click, from a ShowCutScene message on the match stream, or
 * through a match started by the selection tests. Signal waits registered with the CutSceneManager
 * before playback let the test see when a step runs, and Engine.RunUntil polls frames up to a cap.
 * The checks cover step order and delays, the analytics events and seen preference a played
 * cutscene leaves, gesture hints shown and cleared, selection and dialog waits, and a sequence
 * that must not stall later messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AsmodeeNet.Foundation;
using Canis.messages;
using Canis.messages.sequence;
using Canis.utils.ids;
using cutscenes;
using iron.client.prompt.behaviours;
using iron.client.prompt.commands;
using iron.match.entities;
using iron.match.renderers;
using iron.match.renderers.area;
using iron.match.scenario.cutscene;
using iron.match.selection;
using iron.match.selection.dialog;
using iron.match.selection.nodes;
using iron.match.selection.hinting;
using IronCanis.data;
using IronCanis.match;
using Networking.selection.messages;
using solnerex.core;
using solnerex.core.commands;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Xunit;
using static Iron.Tests.PromptTests;

namespace Iron.Tests
{
    public class CutsceneTests : EngineTest
    {
        /// <summary>
        /// Adds a step component of type T to the holder and sets each named field through
        /// PromptTests.Set. It returns the step so callers can also set its public fields directly;
        /// the tests call it in the order they expect the steps to play.
        /// </summary>
        private static T step<T>(GameObject holder, params (string field, object value)[] fields) where T : CutSceneAction
        {
            var action = holder.AddComponent<T>();
            foreach (var (field, value) in fields)
            {
                Set(action, field, value);
            }
            return action;
        }

        [Fact]
        public void ClickedCutscenePlaysItsStepsInOrderOnceThenItsSeenPrefHoldsIt()
        {
            LandingTests.Boot();
            var manager = new GameObject("CutScenes").AddComponent<CutSceneManager>();
            var holder = new GameObject("CutScene");
            holder.AddComponent<CutScene>().key = "Tutorial01Intro";
            // SequenceNumber is passed as the float 1f, not the int 1.
            step<CutSceneStartTutorialAnalyticsLog>(holder, ("StepID", "intro"), ("SequenceNumber", 1f));
            step<CutSceneDialog>(holder).initialDelay = 0.5f;
            step<CutSceneCompleteTutorialAnalyticsLog>(holder, ("StepID", "intro"), ("SequenceNumber", 1f));
            step<CutSceneEmitSignal>(holder).signal = "shown";
            var click = new GameObject("Help").AddComponent<ShowCutSceneOnClick>();
            click.cutSceneKey = "Tutorial01Intro";
            // One engine step after set-up, before anything plays, so the new components are
            // running.
            Engine.Step();
            int shown = 0;
            // The wait is registered before the click, and its callback counts every "shown"
            // signal it receives.
            CommandUtil.Execute(manager.WaitForSignal("shown", () => shown++));

            click.OnPointerClick(null);
            // Unscaled time at the click is the base for checking that the dialog's 0.5 second
            // delay actually elapsed.
            float clicked = Time.unscaledTime;
            // RunUntil returns true only if the condition became true within 100 frames.
            Assert.True(Engine.RunUntil(() => shown == 1, 100));
            // The dialog step's delay runs between the analytics steps, before the signal step.
            Assert.True(Time.unscaledTime - clicked >= 0.5f);
            // Exactly two TUTORIAL_STEP events are expected, one from the start log step and one
            // from the complete log step, and both carry the step id "intro".
            var steps = BootTests.events("TUTORIAL_STEP").ToList();
            Assert.Equal(2, steps.Count);
            Assert.All(steps, e => Assert.Equal("intro", e["step_id"]));
            // The seen preference is stored under the cutscene's own key and holds 1 once it has
            // played.
            Assert.Equal(1, PlayerPrefs.GetInt("Tutorial01Intro"));

            // A second wait and click: running all 60 frames with a never-true condition leaves
            // shown at 1 and the event count at 2, so a seen cutscene does not replay.
            CommandUtil.Execute(manager.WaitForSignal("shown", () => shown++));
            click.OnPointerClick(null);
            Engine.RunUntil(() => false, 60);
            Assert.Equal(1, shown);
            Assert.Equal(2, BootTests.events("TUTORIAL_STEP").Count());
        }
    
        [Fact]
        public void CutsceneTheRulesEngineAsksForShowsTheKeysHintUntilItsSignalThenClearsIt()
        {
            new GameObject("Gestures").AddComponent<GestureHintManager>();
            var manager = new GameObject("CutScenes").AddComponent<CutSceneManager>();
            var submit = new GameObject("Submit");
            var hint = submit.AddComponent<Gesturable>();
            // The Submit object carries both the BidSubmit hint, with an Arrow prefab, and the
            // button that fires "submitted", the signal the show-gestures step is given.
            Set(hint, "key", GestureKey.BidSubmit);
            Set(hint, "gesturePrefab", new GameObject("Arrow").transform);
            var signalButton = submit.AddComponent<FireCutsceneSignalComponent>();
            Set(signalButton, "signal", "submitted");
            var holder = new GameObject("CutScene");
            holder.AddComponent<CutScene>().key = "BiddingIntro";
            step<CutsceneShowGesturesOn>(holder, ("key", GestureKey.BidSubmit), ("signal", "submitted"));
            step<CutsceneClearGestures>(holder);
            step<CutsceneWaitForPlayerDetailsInput>(holder, ("onInputSignal", "details"));
            step<CutSceneEmitSignal>(holder).signal = "done";
            Engine.Step();
            bool done = false, details = false;
            CommandUtil.Execute(manager.WaitForSignal("done", () => done = true));
            CommandUtil.Execute(manager.WaitForSignal("details", () => details = true));

            // The rules engine's scenario asks for the cutscene.
            MatchTests.matchStream()(new ShowCutScene { CutSceneKey = "BiddingIntro" });
            // After ten frames the arrow is a child of Submit, and done is still false because the
            // gesture step waits for "submitted".
            Engine.RunUntil(() => false, 10);
            Assert.Equal(1, submit.transform.childCount);
            Assert.False(done);

            // Firing the signal ends the gesture step, and the clear step then removes the arrow,
            // seen one frame after done.
            signalButton.Event_FireSignal();
            Assert.True(Engine.RunUntil(() => done, 20));
            Engine.Step();
            Assert.Equal(0, submit.transform.childCount);
            // With no player-details hint shown, the step waiting for its click signals at once.
            Assert.True(details);
        }
    
        [Fact]
        public void ACutsceneWaitingInARunningSequenceDoesNotStallTheMessagesQueuedAfterIt()
        {
            var manager = new GameObject("CutScenes").AddComponent<CutSceneManager>();
            // Cutscenes A, B and C each consist of a single dialog step with a 0.2 second delay.
            foreach (var key in new[] { "A", "B", "C" })
            {
                var holder = new GameObject(key);
                holder.AddComponent<CutScene>().key = key;
                step<CutSceneDialog>(holder).initialDelay = 0.2f;
            }
            Engine.Step();
            // matchStream returns a delegate that feeds each message to the client as if it came
            // from the match.
            var arrive = MatchTests.matchStream();
            // Sequence 3 wraps A and B; C arrives only after the sequence has ended.
            arrive(new SequenceStarted { SequenceID = new SequenceID(3), Name = "Intro" });
            arrive(new ShowCutScene { CutSceneKey = "A" });
            arrive(new ShowCutScene { CutSceneKey = "B" });
            arrive(new SequenceEnded { SequenceID = new SequenceID(3) });
            Engine.Step();

            // The queue asks the running sequence whether it blocks while B has not played yet.
            arrive(new ShowCutScene { CutSceneKey = "C" });
            Engine.RunUntil(() => false, 60);
            // C's seen preference reaching 1 shows that C played even though the sequence was
            // still waiting on B.
            Assert.Equal(1, PlayerPrefs.GetInt("C"));
        }
            // The pan, highlight and wait steps: the camera pans to the region, its order token is highlighted, then the cutscene waits
        // for the player's selection to be sent and for the click on the player-details hint.
        [Fact]
        public void CutsceneHighlightsTheRegionsOrderThenWaitsForTheSelectionAndThePlayerDetailsClick()
        {
            var match = SelectionTests.startMatch(new IronPlayerMatchInitData("Me", new AccountID(1)) { StartingHouse = FamilyHouses.Stark });
            var manager = new GameObject("CutScenes").AddComponent<CutSceneManager>();
            var rig = MatchAnimationTests.cameraRig();
            Input.mousePosition = new Vector3(960f, 540f, 0f);
            var areas = new GameObject("Areas");
            // The Areas parent sits at x = -6, so the camera check below expects the center within
            // 0.2 of -6 after the pan to node 4.
            areas.transform.position = new Vector3(-6f, 0f, 4f);
            // The token renderer gets a camera-position effect and an Animator whose CTA bool is
            // the sign that the highlight step ran.
            var token = LandingTests.Add<AreaOrderTokenRenderer>("Token", areas.transform, r =>
                Set(r, "cameraPositionEffect", r.gameObject.AddComponent<PlayEffectOnCameraPosition>())).gameObject.AddComponent<Animator>();
            areas.AddComponent<AreaEntities>();
            var details = LandingTests.Add<Gesturable>("PlayerDetails", null, g => Set(g, "key", GestureKey.PlayerDetails)).gameObject.AddComponent<Button>();
            LandingTests.Add<SelectionDialogs>("SelectionDialogs", null, d =>
            {
                d.tag = "SelectionDialogs";
                Set(d, "houseCardChoiceDialog", new GameObject("HouseCards").AddComponent<HouseCardChoiceDialog>());
            });
            var holder = new GameObject("CutScene");
            holder.AddComponent<CutScene>().key = "OrdersIntro";
            step<CutscenePanToRegion>(holder, ("node", (IronNodeIndex)4));
            step<CutsceneHighlightRegionOrder>(holder, ("node", (IronNodeIndex)4));
            // No count is set here, unlike the two-selection test, which sets count 2.
            step<CutSceneWaitForSelectionCommit>(holder, ("signal", "sent"));
            step<CutsceneShowGesturesOn>(holder, ("key", GestureKey.PlayerDetails));
            step<CutsceneWaitForPlayerDetailsInput>(holder, ("onInputSignal", "details"));
            Engine.Step();
            bool sent = false, clicked = false;
            CommandUtil.Execute(manager.WaitForSignal("sent", () => sent = true));
            CommandUtil.Execute(manager.WaitForSignal("details", () => clicked = true));

            match.Match.Send(new ShowCutScene { CutSceneKey = "OrdersIntro" });
            // Up to 600 frames are allowed for the camera pan and the highlight that follows it.
            Assert.True(Engine.RunUntil(() => token.GetBool("CTA"), 600));
            // The highlight follows the camera's pan to the region.
            Assert.InRange(rig.GetCameraCenterOnPlaymat().x, -6.2f, -5.8f);
            // A forced Bid choice, counter 5 with amounts 0 to 4, gives the selection step
            // something to wait on.
            match.Match.Send(new IntChoiceRequired { GameID = match.Match.GameID, Counter = 5, Kind = "Bid", MinAmount = 0, MaxAmount = 4, Forced = true });
            var provider = Finder.FindOrThrow<SelectionProvider>();
            Assert.True(Engine.RunUntil(() => provider.CurrentChoice is IntChoiceRequiredNode, 20));
            Engine.Step();
            // While the choice is open and not yet sent, the commit step has not signalled.
            Assert.False(sent);
            ((IntChoiceRequiredNode)provider.CurrentChoice).Select(1);
            // Advancing the root after selecting 1 sends the selection, which releases the commit
            // step.
            provider.CurrentChoice.Root.Advance();
            Assert.True(Engine.RunUntil(() => sent, 20));
            Engine.RunUntil(() => false, 10);
            // Ten more frames pass without the details click, so the last step is still waiting on
            // the PlayerDetails button.
            Assert.False(clicked);

            // Invoking the button's onClick stands for the player's click on the details hint.
            details.onClick.Invoke();
            Assert.True(Engine.RunUntil(() => clicked, 20));
        }

        // A step waiting for two sent selections lets the cutscene go on once the second is sent.
        [Fact]
        public void CutsceneWaitingForTwoSelectionsGoesOnOnceTheSecondIsSent()
        {
            var match = SelectionTests.startMatch(new IronPlayerMatchInitData("Me", new AccountID(1)) { StartingHouse = FamilyHouses.Stark });
            var manager = new GameObject("CutScenes").AddComponent<CutSceneManager>();
            var holder = new GameObject("CutScene");
            holder.AddComponent<CutScene>().key = "Bids";
            // The commit step waits for two sent selections before the signal step can run.
            step<CutSceneWaitForSelectionCommit>(holder, ("count", 2));
            step<CutSceneEmitSignal>(holder).signal = "done";
            Engine.Step();
            bool done = false;
            CommandUtil.Execute(manager.WaitForSignal("done", () => done = true));

            match.Match.Send(new ShowCutScene { CutSceneKey = "Bids" });
            var provider = Finder.FindOrThrow<SelectionProvider>();
            // Counters 5 and 6 each open a fresh forced Bid choice, and each is selected and sent
            // in turn.
            foreach (int counter in new[] { 5, 6 })
            {
                match.Match.Send(new IntChoiceRequired { GameID = match.Match.GameID, Counter = counter, Kind = "Bid", MinAmount = 0, MaxAmount = 4, Forced = true });
                Assert.True(Engine.RunUntil(() => provider.CurrentChoice is IntChoiceRequiredNode, 20));
                Engine.Step();
                ((IntChoiceRequiredNode)provider.CurrentChoice).Select(1);
                provider.CurrentChoice.Root.Advance();
            }
            // Done comes only after the second send, per the step's count of 2.
            Assert.True(Engine.RunUntil(() => done, 20));
        }
            // The dialog step: the tutorial dialog shows its line, Next shows the additional line, the next Next
        // closes it, and the cutscene goes on once the close animation has resolved it.
        [Fact]
        public void CutsceneDialogShowsItsLinesAndTheCutsceneGoesOnOnceItIsDismissed()
        {
            LandingTests.Boot();
            var prompter = PromptTests.Prompter();
            var manager = new GameObject("CutScenes").AddComponent<CutSceneManager>();
            var holder = new GameObject("CutScene");
            holder.AddComponent<CutScene>().key = "Intro";
            // The main prompt key plus one additional key gives the dialog two lines to show.
            step<CutsceneShowPrompt>(holder, ("promptKey", "tutorial.intro"), ("additionalPrompts", new List<string> { "tutorial.intro2" }));
            step<CutSceneEmitSignal>(holder).signal = "done";
            Engine.Step();
            bool done = false;
            CommandUtil.Execute(manager.WaitForSignal("done", () => done = true));

            MatchTests.matchStream()(new ShowCutScene { CutSceneKey = "Intro" });
            // The shown text is compared with the key itself, "tutorial.intro".
            Assert.True(Engine.RunUntil(() => PromptTests.Shown<TMP_Text>(prompter)?.text == "tutorial.intro", 20));
            var dialog = PromptTests.Shown<CutscenePromptBehavior>(prompter);
            // The first Next swaps in the additional line.
            dialog.Event_Next();
            Assert.True(Engine.RunUntil(() => dialog.GetComponent<TMP_Text>().text == "tutorial.intro2", 5));
            // The second Next turns on PromptOff in the Animator, yet done stays false because the
            // cutscene waits for the dialog to resolve.
            dialog.Event_Next();
            Engine.RunUntil(() => false, 5);
            Assert.True(dialog.GetComponent<Animator>().GetBool("PromptOff"));
            Assert.False(done);

            // Trigger_Resolve stands for the end of the close animation and lets the signal step
            // run.
            dialog.Trigger_Resolve();
            Assert.True(Engine.RunUntil(() => done, 20));
        }
    }
}
