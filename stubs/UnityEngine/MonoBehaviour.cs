// Stand-in for the Unity engine (UnityEngine): MonoBehaviour (reflective lifecycle calls and StartCoroutine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Component
    {
        private static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();

        internal bool awoken;
        internal bool started;
        internal bool enableNotified;

        public bool isActiveAndEnabled => !destroyed && !dying && gameObject is not null && gameObject.activeInHierarchy;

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

        // The component was added to an active GameObject: Awake, then OnEnable unless Awake destroyed it.
        internal void EngineActivate()
        {
            awoken = true;
            EngineCall("Awake");
            if (!destroyed && !dying && gameObject.activeInHierarchy)
            {
                enableNotified = true;
                EngineCall("OnEnable");
            }
        }

        // The GameObject is being destroyed.
        internal void EngineDeactivate()
        {
            CoroutineRunner.StopAll(this);
            if (enableNotified)
            {
                enableNotified = false;
                EngineCall("OnDisable");
            }
        }

        internal override void EngineDestroy()
        {
            dying = true;
            if (enableNotified)
            {
                enableNotified = false;
                EngineCall("OnDisable");
            }
            CoroutineRunner.StopAll(this);
            if (awoken)
            {
                EngineCall("OnDestroy");
            }
            base.EngineDestroy();
        }
    }
}
