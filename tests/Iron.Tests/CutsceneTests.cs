using System;
using System.IO;
using cutscenes;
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

        private static CutSceneManager scene(string key, params (Type type, float delay, string signal)[] steps)
        {
            var manager = new GameObject("CutScenes").AddComponent<CutSceneManager>();
            var holder = new GameObject("CutScene " + key);
            holder.AddComponent<CutScene>().key = key;
            foreach (var (type, delay, signal) in steps)
            {
                var action = (CutSceneAction)holder.AddComponent(type);
                action.initialDelay = delay;
                if (action is CutSceneEmitSignal emit)
                {
                    emit.signal = signal;
                }
            }
            Engine.Step();
            return manager;
        }

        [Fact]
        public void ClickedCutscenePlaysItsStepsInOrderOnceThenItsSeenPrefHoldsIt()
        {
            var manager = scene("Tutorial01Intro", (typeof(CutSceneDialog), 0.5f, null), (typeof(CutSceneEmitSignal), 0, "shown"));
            var click = new GameObject("Help").AddComponent<ShowCutSceneOnClick>();
            click.cutSceneKey = "Tutorial01Intro";
            int shown = 0;
            CommandUtil.Execute(manager.WaitForSignal("shown", () => shown++));

            click.OnPointerClick(null);
            float clicked = Time.unscaledTime;
            Assert.True(Engine.RunUntil(() => shown == 1, 100));
            // The dialog step's delay runs before the signal step.
            Assert.True(Time.unscaledTime - clicked >= 0.5f);
            Assert.Equal(1, PlayerPrefs.GetInt("Tutorial01Intro"));

            CommandUtil.Execute(manager.WaitForSignal("shown", () => shown++));
            click.OnPointerClick(null);
            Engine.RunUntil(() => false, 60);
            Assert.Equal(1, shown);
        }
    }
}
