// Stand-in for the Unity engine (UnityEngine): GameObject (components, hierarchy activation, look-ups, destruction).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Scene sceneField;
        // A prefab loaded by Resources, or a copy still being built: never active, gets no callbacks.
        internal bool isAsset;
        private bool activeSelfField = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            sceneField = SceneManager.GetActiveScene();
            Engine.gameObjects.Add(this);
            // Every object gets a RectTransform, whereas in Unity a new object gets a plain
            // Transform unless it is built for UI.
            Attach(new RectTransform());
            foreach (var type in components)
            {
                AddComponent(type);
            }
        }

        public Transform transform { get; private set; }

        public GameObject gameObject => this;

        /// <summary>
        /// Any string is accepted, whereas Unity rejects a tag that is not defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        // The first active object with the tag, or null.
        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined just gives null here, unlike Unity, which throws.
            return System.Linq.Enumerable.FirstOrDefault(Engine.gameObjects, go => go.activeInHierarchy && go.tag == tag);
        }

        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);

        /// <summary>
        /// Any int is stored, whereas Unity keeps layers in the range 0 to 31 and reports anything
        /// else as an error.
        /// </summary>
        public int layer { get; set; }

        public Scene scene => transform.root.gameObject.sceneField;

        public bool activeSelf => activeSelfField;

        public bool activeInHierarchy =>
            activeSelfField && !dying && !destroyed && !isAsset && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelfField == value || destroyed)
            {
                return;
            }
            activeSelfField = value;
            EngineReconcile(this);
        }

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
            foreach (var required in type.GetCustomAttributes(typeof(RequireComponent), true).Cast<RequireComponent>().SelectMany(r => r.Types))
            {
                if (GetComponent(required) is null)
                {
                    AddComponent(required);
                }
            }
            var component = (Component)Activator.CreateInstance(type, true);
            SerializedFields.FillDefaults(component);
            Attach(component);
            if (component is MonoBehaviour behaviour)
            {
                behaviour.EngineReconcile();
            }
            return component;
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            Engine.components.Add(component);
            if (component is Transform t)
            {
                transform = t;
            }
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault(c => IsAlive(c as Object));
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => type.IsInstanceOfType(c) && IsAlive(c));
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().Where(c => IsAlive(c as Object)).ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Subtree(this, includeInactive).SelectMany(go => go.GetComponents<T>()).ToArray();
        }

        /// <summary>
        /// Finds components on inactive objects too, whereas Unity's default call searches only
        /// active objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform current = transform; current is not null; current = current.parent)
            {
                T found = current.gameObject.GetComponent<T>();
                if (found is not null)
                {
                    return found;
                }
            }
            return default;
        }

        // The object and its descendants, parents first; inactive branches are skipped unless asked for.
        internal static IEnumerable<GameObject> Subtree(GameObject root, bool includeInactive = true)
        {
            if (!includeInactive && !root.activeInHierarchy)
            {
                yield break;
            }
            yield return root;
            foreach (var child in root.transform.children.ToArray())
            {
                foreach (var go in Subtree(child.gameObject, includeInactive))
                {
                    yield return go;
                }
            }
        }

        // Brings every behaviour under root in line with its active state: Awake, OnEnable, OnDisable.
        internal static void EngineReconcile(GameObject root)
        {
            foreach (var go in Subtree(root).ToArray())
            {
                foreach (var behaviour in go.components.OfType<MonoBehaviour>().ToArray())
                {
                    behaviour.EngineReconcile();
                }
            }
        }

        // OnDisable for what was active, then OnDestroy (for awoken behaviours), children included.
        internal void EngineDestroy()
        {
            if (dying || destroyed)
            {
                return;
            }
            GameObject[] all = Subtree(this).ToArray();
            foreach (var go in all)
            {
                go.dying = true;
            }
            foreach (var go in all)
            {
                foreach (var behaviour in go.components.OfType<MonoBehaviour>().ToArray())
                {
                    behaviour.EngineReconcile();
                }
            }
            foreach (var go in all)
            {
                foreach (var component in go.components.ToArray())
                {
                    component.dying = true;
                    if (component is MonoBehaviour behaviour && behaviour.awoken)
                    {
                        behaviour.EngineCall("OnDestroy");
                    }
                }
            }
            transform.EngineDetach();
            foreach (var go in all)
            {
                foreach (var component in go.components)
                {
                    component.destroyed = true;
                    Engine.components.Remove(component);
                }
                go.components.Clear();
                go.destroyed = true;
                Engine.gameObjects.Remove(go);
            }
        }
    }
}
