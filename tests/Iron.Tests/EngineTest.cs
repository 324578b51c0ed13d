using System;
using System.IO;
using UnityEngine;

namespace Iron.Tests
{
    // Each test starts on a fresh engine with a data folder of its own, and leaves the engine reset.
    public abstract class EngineTest : IDisposable
    {
        protected EngineTest()
        {
            Engine.Reset();
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "iron-tests-" + Guid.NewGuid().ToString("N"));
        }

        public virtual void Dispose()
        {
            Engine.Reset();
        }
    }
}
