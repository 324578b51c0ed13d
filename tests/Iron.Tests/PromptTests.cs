/*
 * Builds the parts of a scene that prompts need and checks how prompts are shown. Set writes
 * private serialized fields by reflection, Prompter makes a GenericPrompter for one modal scope,
 * and Shown finds the topmost view of a given type. The other test classes import these helpers
 * statically. The tests cover queuing within a scope, a spinner tied to a running task, the
 * time-out of an unanswered friend invite, and a fail feedback prompt that is not shown twice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using iron.client.prompt;
using iron.client.prompt.behaviours;
using iron.client.prompt.commands;
using iron.client.prompt.prompts;
using iron.prompt.data;
using solnerex.core.commands;
using solnerex.core.data.composition;
using TMPro;
using UnityEngine;
using Xunit;

namespace Iron.Tests
{
    public class PromptTests : EngineTest
    {
        // Sets a field the scene would hold.
        internal static void Set(object target, string field, object value)
        {
            // GetField with DeclaredOnly finds nothing inherited, so the loop climbs from the
            // runtime type through each base type. The first declaration found is the one written.
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (info != null)
                {
                    info.SetValue(target, value);
                    return;
                }
            }
            // A misspelt or renamed field fails the test here instead of leaving the component
            // unset.
            throw new MissingFieldException(target.GetType().Name, field);
        }

        // The prompter of the scene's dialogs, as a scene holds it.
        internal static GenericPrompter Prompter(IronModalScope scope = IronModalScope.Dialog)
        {
            var prompter = new GameObject("Prompter").AddComponent<GenericPrompter>();
            // The prompter holds just the one scope asked for. Tests pick Dialog or Application to
            // match the prompts they expect.
            Set(prompter, "scopes", new List<IronModalScope> { scope });
            return prompter;
        }

        // The view of the prompt on top, if any.
        internal static T Shown<T>(GenericPrompter prompter) where T : Component =>
            prompter.GetComponentsInChildren<T>().LastOrDefault();

        /// <summary>
        /// Button 0 is "no" and button 1 is "yes", so Event_Resolve(1) runs onYes.
        /// </summary>
        private static GenericPrompt prompt(string body, Action onYes) =>
            new GenericPrompt(new DataComposition(new GenericPromptData(body, new PromptButton("generic.no", () => { }), new PromptButton("generic.yes", onYes))), "GenericPrompt");

        [Fact]
        public void PromptsOfAScopeShowOneAfterAnotherAndTheChoiceReachesTheCaller()
        {
            GenericPrompter prompter = Prompter();
            bool firstYes = false;
            GenericPrompt first = prompt("first", () => firstYes = true);
            GenericPrompt second = prompt("second", () => { });
            var display = new DisplayIronPrompt(IronModalScope.Dialog, first);
            CommandUtil.Execute(display);
            // The second prompt has the same scope, so it waits behind the first.
            CommandUtil.Execute(new DisplayIronPrompt(IronModalScope.Dialog, second));
            // Ten steps let the first prompt appear; the second may not appear yet.
            Engine.RunUntil(() => false, 10);

            Assert.Equal("first", Shown<TMP_Text>(prompter).text);
            Shown<GenericPromptBehaviour>(prompter).Event_Resolve(1);
            // The second prompt shows only after the first is resolved, within 100 steps.
            Assert.True(Engine.RunUntil(() => Shown<TMP_Text>(prompter)?.text == "second", 100));

            Assert.True(firstYes);
            Assert.Equal(1, first.Result);
            // The display command completes once its prompt has been answered.
            Assert.True(Engine.RunUntil(() => display.Completed, 100));
        }

        [Fact]
        public void ASpinnerShowsWhileTheTaskRunsAndGoesAfter()
        {
            GenericPrompter prompter = Prompter();
            bool done = false;
            IEnumerator task()
            {
                while (!done)
                {
                    yield return null;
                }
            }
            // Wrapping the enumerator gives a command that keeps a spinner shown in the Dialog
            // scope while the enumerator runs.
            Command spin = task().WithSpinner(IronModalScope.Dialog);
            CommandUtil.Execute(spin);
            Engine.RunUntil(() => false, 5);

            Assert.NotNull(Shown<SpinnerPromptBehaviour>(prompter));
            done = true;
            Assert.True(Engine.RunUntil(() => spin.Completed, 100));
            Assert.Null(Shown<SpinnerPromptBehaviour>(prompter));
        }

        [Fact]
        public void AFriendInviteLeftUnansweredIsDeclinedAfterThirtySeconds()
        {
            GenericPrompter prompter = Prompter();
            bool declined = false;
            var data = new GenericPromptData("invite", new PromptButton("decline", () => declined = true), new PromptButton("accept", () => { }));
            var invite = new GenericPrompt(new DataComposition(data), "FriendMatchInvite");
            CommandUtil.Execute(new DisplayIronPrompt(IronModalScope.Dialog, invite));

            // Runs until past 29 seconds of game time, just short of the time-out.
            Engine.RunUntil(() => Time.time > 29f);
            Assert.NotNull(Shown<FriendMatchInvitePromptBehaviour>(prompter));
            Assert.False(invite.Resolved);
            // Up to 120 more steps let the 30 seconds pass. The invite then resolves as button 0,
            // decline.
            Assert.True(Engine.RunUntil(() => invite.Resolved, 120));
            Assert.True(declined);
            Assert.Equal(0, invite.Result);
        }

        [Fact]
        public void DismissedFailFeedbackCallsBackAndAnEqualOneIsNotShownTwice()
        {
            GenericPrompter prompter = Prompter();
            bool called = false;
            var feedback = new FailFeedbackPrompt(new DataComposition(), () => called = true);
            CommandUtil.Execute(new DisplayIronPrompt(IronModalScope.Dialog, feedback));
            Engine.RunUntil(() => Shown<FailFeedbackPromptBehaviour>(prompter) != null, 10);
            var again = new DisplayIronPrompt(IronModalScope.Dialog, new FailFeedbackPrompt(new DataComposition()));
            CommandUtil.Execute(again);
            // One step is enough for the second, equal feedback to complete without showing.
            Engine.Step();

            Assert.True(again.Completed);
            // Dismissing calls back at once, before the view is removed on later steps.
            Shown<FailFeedbackPromptBehaviour>(prompter).Event_Dismiss();
            Assert.True(called);
            Assert.True(Engine.RunUntil(() => Shown<FailFeedbackPromptBehaviour>(prompter) == null, 100));
        }
    }
}
