// Stand-in for the Unity engine (UnityEngine): coroutines and WaitForSeconds.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Derives only from object here, whereas Unity's Coroutine is a YieldInstruction.
    /// </summary>
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal float resumeTime;
        internal int lastFrame = -1;
        internal bool finished;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();

        internal Coroutine()
        {
        }
    }

    /// <summary>
    /// Derives only from object here, whereas Unity's WaitForSeconds is a YieldInstruction.
    /// </summary>
    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    // Runs every coroutine at most one step per frame. A nested IEnumerator is pushed on the
    // coroutine's stack and runs to completion before its parent continues.
    internal static class CoroutineRunner
    {
        internal static readonly List<Coroutine> all = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner };
            coroutine.stack.Push(routine);
            all.Add(coroutine);
            Run(coroutine);
            return coroutine;
        }

        internal static void Stop(Coroutine coroutine)
        {
            coroutine.finished = true;
            all.Remove(coroutine);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var coroutine in all.ToArray())
            {
                if (ReferenceEquals(coroutine.owner, owner))
                {
                    Stop(coroutine);
                }
            }
        }

        internal static void AdvanceAll()
        {
            foreach (var coroutine in all.ToArray())
            {
                if (coroutine.finished || coroutine.lastFrame == Time.frameCount)
                {
                    continue;
                }
                if (!CanRun(coroutine))
                {
                    Stop(coroutine);
                    continue;
                }
                if (!IsWaiting(coroutine))
                {
                    Run(coroutine);
                }
            }
        }

        private static bool CanRun(Coroutine coroutine)
        {
            MonoBehaviour owner = coroutine.owner;
            return Object.IsAlive(owner) && !owner.dying && owner.gameObject.activeInHierarchy;
        }

        private static bool IsWaiting(Coroutine coroutine)
        {
            switch (coroutine.waitFor)
            {
                case WaitForSeconds _:
                    return Time.time < coroutine.resumeTime;
                case Coroutine other:
                    return !other.finished;
                default:
                    return false;
            }
        }

        // A coroutine that ran inside a frame resumes in the next one; one started between
        // Engine.Step calls resumes in the coming Step.
        private static void Run(Coroutine coroutine)
        {
            coroutine.lastFrame = Engine.inStep ? Time.frameCount : Time.frameCount - 1;
            coroutine.waitFor = null;
            while (!coroutine.finished)
            {
                IEnumerator top = coroutine.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(coroutine);
                    return;
                }
                if (coroutine.finished)
                {
                    return;
                }
                if (!moved)
                {
                    coroutine.stack.Pop();
                    if (coroutine.stack.Count == 0)
                    {
                        Finish(coroutine);
                        return;
                    }
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    coroutine.stack.Push(nested);
                    continue;
                }
                coroutine.waitFor = yielded;
                if (yielded is WaitForSeconds wait)
                {
                    coroutine.resumeTime = Time.time + wait.seconds;
                }
                else if (yielded is Coroutine other && !other.finished)
                {
                    other.waiters.Add(coroutine);
                }
                return;
            }
        }

        // A coroutine that ends wakes, in the same frame, those that were waiting for it.
        private static void Finish(Coroutine coroutine)
        {
            Stop(coroutine);
            foreach (var waiter in coroutine.waiters.ToArray())
            {
                if (!waiter.finished && ReferenceEquals(waiter.waitFor, coroutine) && CanRun(waiter))
                {
                    Run(waiter);
                }
            }
            coroutine.waiters.Clear();
        }
    }
}
