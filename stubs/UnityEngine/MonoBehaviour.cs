// Stand-in for the Unity engine (UnityEngine): MonoBehaviour (reflective lifecycle calls and StartCoroutine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        private static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();

        internal bool awoken;
        internal bool started;
        internal bool enableNotified;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine is null)
            {
                Debug.LogError("StartCoroutine: routine is null.");
                return null;
            }
            if (!IsAlive(this) || dying || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return CoroutineRunner.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine is not null)
            {
                CoroutineRunner.Stop(routine);
            }
        }

        public void StopAllCoroutines()
        {
            CoroutineRunner.StopAll(this);
        }

        private readonly Dictionary<string, Coroutine> invokes = new Dictionary<string, Coroutine>();

        // Calls the named method after time seconds, then every repeatRate seconds, on the frame loop.
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            // A second call under the same name, here or in Invoke, replaces the stored coroutine
            // while the first keeps running, so CancelInvoke stops only the latest. Unity's
            // CancelInvoke stops every pending invoke of that name.
            invokes[methodName] = StartCoroutine(repeat(methodName, time, repeatRate));
        }

        public void CancelInvoke(string methodName)
        {
            if (invokes.Remove(methodName, out Coroutine invoke))
            {
                StopCoroutine(invoke);
            }
        }

        // Calls the named method once, after time seconds.
        public void Invoke(string methodName, float time)
        {
            invokes[methodName] = StartCoroutine(once(methodName, time));
        }

        private IEnumerator once(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            invokes.Remove(methodName);
            EngineCall(methodName);
        }

        private IEnumerator repeat(string methodName, float time, float repeatRate)
        {
            yield return new WaitForSeconds(time);
            while (true)
            {
                EngineCall(methodName);
                yield return new WaitForSeconds(repeatRate);
            }
        }

        // Calls a parameterless lifecycle method (any visibility, declared here or in a base class);
        // an exception is logged, as Unity does, and null is returned.
        internal object EngineCall(string methodName)
        {
            MethodInfo method = FindMethod(GetType(), methodName);
            if (method is null)
            {
                return null;
            }
            try
            {
                return method.Invoke(this, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        private static MethodInfo FindMethod(Type type, string methodName)
        {
            if (methodCache.TryGetValue((type, methodName), out MethodInfo found))
            {
                return found;
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type current = type; current != null && current != typeof(MonoBehaviour) && found is null; current = current.BaseType)
            {
                found = current.GetMethod(methodName, flags, null, Type.EmptyTypes, null);
            }
            methodCache[(type, methodName)] = found;
            return found;
        }

        // Awake once the GameObject is active; OnEnable/OnDisable as the behaviour becomes active and enabled or stops
        // being so; coroutines stop with the GameObject's deactivation.
        internal void EngineReconcile()
        {
            if (destroyed)
            {
                return;
            }
            if (!awoken && gameObject.activeInHierarchy)
            {
                awoken = true;
                EngineCall("Awake");
            }
            if (awoken && isActiveAndEnabled && !enableNotified)
            {
                enableNotified = true;
                EngineCall("OnEnable");
            }
            else if (enableNotified && !isActiveAndEnabled)
            {
                enableNotified = false;
                EngineCall("OnDisable");
            }
            if (!gameObject.activeInHierarchy)
            {
                CoroutineRunner.StopAll(this);
            }
        }

        internal void EngineRefreshEnabled()
        {
            if (gameObject is not null)
            {
                EngineReconcile();
            }
        }

        internal override void EngineDestroy()
        {
            dying = true;
            EngineReconcile();
            CoroutineRunner.StopAll(this);
            if (awoken)
            {
                EngineCall("OnDestroy");
            }
            base.EngineDestroy();
        }
    }
}
