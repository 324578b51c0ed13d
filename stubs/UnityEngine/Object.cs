// Stand-in for the Unity engine (UnityEngine): Object, the base of engine objects (null semantics, Destroy, Find*, Instantiate).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int nextId;

        internal int instanceId = ++nextId;
        internal bool dying;
        internal bool destroyed;

        public virtual string name { get; set; }

        internal static bool IsAlive(Object obj)
        {
            return obj is not null && !obj.destroyed;
        }

        // A destroyed object compares equal to null, as in Unity.
        public static implicit operator bool(Object obj)
        {
            return IsAlive(obj);
        }

        public static bool operator ==(Object a, Object b)
        {
            if (a is null && b is null)
            {
                return true;
            }
            if (b is null)
            {
                return a.destroyed;
            }
            if (a is null)
            {
                return b.destroyed;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other) || (other is null && destroyed);
        }

        public override int GetHashCode()
        {
            return instanceId;
        }

        public static void Destroy(Object obj)
        {
            if (obj is null || obj.dying || obj.destroyed)
            {
                return;
            }
            switch (obj)
            {
                case GameObject gameObject:
                    gameObject.EngineDestroy();
                    break;
                case Transform transform:
                    Debug.LogError("Can't destroy the Transform of '" + transform.name + "'; destroy its GameObject instead.");
                    break;
                case Component component:
                    component.EngineDestroy();
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        // Moves the root of the object's hierarchy into the DontDestroyOnLoad scene.
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject gameObject = obj as GameObject ?? (obj as Component)?.gameObject;
            if (!IsAlive(gameObject))
            {
                return;
            }
            gameObject.transform.Root.gameObject.sceneField = SceneManagement.SceneManager.DontDestroyScene;
        }

        // Not in Unity: every live component of an active GameObject, in creation order.
        public static IEnumerable<Component> AllLiveComponents()
        {
            return Engine.components.Where(c => !c.destroyed && c.gameObject.activeInHierarchy).ToArray();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            if (type.IsAssignableFrom(typeof(GameObject)))
            {
                found.AddRange(Engine.gameObjects.Where(go => go.activeInHierarchy));
            }
            found.AddRange(AllLiveComponents().Where(type.IsInstanceOfType));
            return found.ToArray();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            if (!IsAlive(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source is null)
            {
                var copy = (Object)((Object)original).MemberwiseClone();
                copy.instanceId = ++nextId;
                return (T)copy;
            }

            // Build the copy inactive, copy the fields, then activate so Awake/OnEnable see the copied values.
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(source, null, map);
            root.name = source.name + "(Clone)";
            foreach (var pair in map)
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    CopyFields(from, (Component)pair.Value, map);
                }
            }
            root.SetActive(source.activeSelf);
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name);
            if (parent is null)
            {
                copy.activeSelfField = false;
            }
            else
            {
                copy.transform.SetParent(parent);
                copy.activeSelfField = source.activeSelfField;
            }
            copy.transform.position = source.transform.position;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var component in source.components.ToArray())
            {
                if (component is Transform)
                {
                    continue;
                }
                Component clone = copy.AddComponent(component.GetType());
                if (component is Behaviour behaviour)
                {
                    ((Behaviour)clone).enabledField = behaviour.enabledField;
                }
                map[component] = clone;
            }
            foreach (var child in source.transform.children.ToArray())
            {
                CloneTree(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        // Copies the writable instance fields declared by the component's own classes (not the engine's).
        // References to objects inside the copied hierarchy point to their copies; arrays and lists are copied.
        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type type = from.GetType(); type != null && type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                foreach (var field in type.GetFields(flags))
                {
                    if (field.IsInitOnly)
                    {
                        continue;
                    }
                    object value = field.GetValue(from);
                    if (value is Object obj && map.TryGetValue(obj, out var mapped))
                    {
                        value = mapped;
                    }
                    else if (value is Array array)
                    {
                        value = array.Clone();
                    }
                    else if (value is IList && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
                    {
                        value = Activator.CreateInstance(value.GetType(), value);
                    }
                    field.SetValue(to, value);
                }
            }
        }
    }
}
