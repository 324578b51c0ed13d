// Stand-in for the Unity engine (UnityEngine): GameObject (components, activation, destruction).
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Scene sceneField;

        public GameObject(string name)
        {
            this.name = name;
            sceneField = SceneManager.GetActiveScene();
            Engine.gameObjects.Add(this);
        }

        public bool activeInHierarchy => !dying && !destroyed;

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (destroyed || dying)
            {
                return null;
            }
            if (type is null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent: '" + type + "' is not a component type that can be added.");
                return null;
            }
            var component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            if (component is MonoBehaviour behaviour && activeInHierarchy)
            {
                behaviour.EngineActivate();
            }
            return component;
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            Engine.components.Add(component);
        }

        // OnDisable for what was active, then OnDestroy (for awoken behaviours).
        internal void EngineDestroy()
        {
            if (dying || destroyed)
            {
                return;
            }
            dying = true;
            foreach (var component in components.ToArray())
            {
                if (component is MonoBehaviour behaviour && !behaviour.destroyed)
                {
                    behaviour.EngineDeactivate();
                }
            }
            foreach (var component in components.ToArray())
            {
                component.dying = true;
                if (component is MonoBehaviour behaviour)
                {
                    CoroutineRunner.StopAll(behaviour);
                    if (behaviour.awoken)
                    {
                        behaviour.EngineCall("OnDestroy");
                    }
                }
            }
            foreach (var component in components)
            {
                component.destroyed = true;
                Engine.components.Remove(component);
            }
            components.Clear();
            destroyed = true;
            Engine.gameObjects.Remove(this);
        }
    }
}
