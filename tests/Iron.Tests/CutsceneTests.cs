using System;
using System.IO;
using System.Linq;
using System.Reflection;
using AsmodeeNet.Foundation;
using cutscenes;
using iron.asmodee;
using iron.asmodee.analytics;
using solnerex.core.commands;
using UnityEngine;
using Xunit;

namespace Iron.Tests
{
    public class CutsceneTests : IDisposable
    {
        public CutsceneTests()
        {
            Engine.Reset();
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "iron-tests-" + Guid.NewGuid().ToString("N"));
        }

        public void Dispose()
        {
            Engine.Reset();
        }

        private static T step<T>(GameObject holder, params (string field, object value)[] fields) where T : CutSceneAction
        {
            var action = holder.AddComponent<T>();
            foreach (var (field, value) in fields)
            {
                typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(action, value);
            }
            return action;
        }

        [Fact]
        public void ClickedCutscenePlaysItsStepsInOrderOnceThenItsSeenPrefHoldsIt()
        {
            new GameObject("CoreApplication").AddComponent<SOLNEREXCoreApplication>();
            new GameObject("Analytics").AddComponent<TutorialAnalyticsManager>();
            var manager = new GameObject("CutScenes").AddComponent<CutSceneManager>();
            var holder = new GameObject("CutScene");
            holder.AddComponent<CutScene>().key = "Tutorial01Intro";
            step<CutSceneStartTutorialAnalyticsLog>(holder, ("StepID", "intro"), ("SequenceNumber", 1f));
            step<CutSceneDialog>(holder).initialDelay = 0.5f;
            step<CutSceneCompleteTutorialAnalyticsLog>(holder, ("StepID", "intro"), ("SequenceNumber", 1f));
            step<CutSceneEmitSignal>(holder).signal = "shown";
            var click = new GameObject("Help").AddComponent<ShowCutSceneOnClick>();
            click.cutSceneKey = "Tutorial01Intro";
            Engine.Step();
            int shown = 0;
            CommandUtil.Execute(manager.WaitForSignal("shown", () => shown++));

            click.OnPointerClick(null);
            float clicked = Time.unscaledTime;
            Assert.True(Engine.RunUntil(() => shown == 1, 100));
            // The dialog step's delay runs between the analytics steps, before the signal step.
            Assert.True(Time.unscaledTime - clicked >= 0.5f);
            var steps = CoreApplication.Instance.AnalyticsManager.Events.Where(e => e.Key == "TUTORIAL_STEP").Select(e => e.Value).ToList();
            Assert.Equal(2, steps.Count);
            Assert.All(steps, e => Assert.Equal("intro", e["step_id"]));
            Assert.Equal(1, PlayerPrefs.GetInt("Tutorial01Intro"));

            CommandUtil.Execute(manager.WaitForSignal("shown", () => shown++));
            click.OnPointerClick(null);
            Engine.RunUntil(() => false, 60);
            Assert.Equal(1, shown);
            Assert.Equal(2, CoreApplication.Instance.AnalyticsManager.Events.Count(e => e.Key == "TUTORIAL_STEP"));
        }
    }
}
