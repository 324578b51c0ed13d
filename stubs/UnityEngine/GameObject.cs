// Stand-in for the Unity engine (UnityEngine): GameObject (components, activation, hierarchy search, destruction).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal bool isTemplate;
        internal Scene sceneField;

        public GameObject() : this("New Game Object", false)
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var type in components)
            {
                AddComponent(type);
            }
        }

        // A template is never active in the hierarchy and belongs to no scene (used for Resources prefabs).
        internal GameObject(string name, bool template)
        {
            this.name = name;
            isTemplate = template;
            sceneField = template ? default : SceneManager.GetActiveScene();
            Engine.gameObjects.Add(this);
            transform = new Transform();
            Attach(transform);
        }

        public Transform transform { get; }

        public bool activeSelf => activeSelfField;

        public bool activeInHierarchy =>
            activeSelfField && !isTemplate && !dying && !destroyed &&
            (transform.parentField is null || transform.parentField.gameObject.activeInHierarchy);

        public Scene scene => transform.Root.gameObject.sceneField;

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
            if (type is null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(Transform))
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

        public T GetComponent<T>()
        {
            foreach (var component in components)
            {
                if (component is T match)
                {
                    return match;
                }
            }
            return default;
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(type.IsInstanceOfType);
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        // Depth first: this object, then each child in order; inactive objects are skipped unless asked.
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            CollectInChildren(found, includeInactive);
            return found.ToArray();
        }

        private void CollectInChildren<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            found.AddRange(components.OfType<T>());
            foreach (var child in transform.children)
            {
                child.gameObject.CollectInChildren(found, includeInactive);
            }
        }

        public T GetComponentInParent<T>()
        {
            for (Transform current = transform; current is not null; current = current.parentField)
            {
                T match = current.gameObject.GetComponent<T>();
                if (match is not null)
                {
                    return match;
                }
            }
            return default;
        }

        public void SetActive(bool value)
        {
            if (activeSelfField == value || destroyed || dying)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            activeSelfField = value;
            EngineActivationCheck(wasActive);
        }

        internal void EngineActivationCheck(bool wasActive)
        {
            bool isActive = activeInHierarchy;
            if (wasActive != isActive)
            {
                PropagateActivation(isActive);
            }
        }

        private void PropagateActivation(bool active)
        {
            foreach (var component in components.ToArray())
            {
                if (component is MonoBehaviour behaviour && !behaviour.destroyed)
                {
                    if (active)
                    {
                        behaviour.EngineActivate();
                    }
                    else
                    {
                        behaviour.EngineDeactivate();
                    }
                }
            }
            foreach (var child in transform.children.ToArray())
            {
                if (child.gameObject.activeSelfField)
                {
                    child.gameObject.PropagateActivation(active);
                }
            }
        }

        // OnDisable for what was active, then OnDestroy (for awoken behaviours) on this object and its children.
        internal void EngineDestroy()
        {
            if (dying || destroyed)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            dying = true;
            if (wasActive)
            {
                PropagateActivation(false);
            }
            DestroyTree();
            transform.parentField?.children.Remove(transform);
        }

        private void DestroyTree()
        {
            dying = true;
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
            foreach (var child in transform.children.ToArray())
            {
                child.gameObject.DestroyTree();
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
