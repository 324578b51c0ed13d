// Stand-in for the Unity engine (UnityEngine): Object, the base of engine objects (null semantics, Destroy, DontDestroyOnLoad, Find*).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class Object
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

        // An object tests true while it exists (not null, not destroyed), as in Unity.
        public static implicit operator bool(Object exists)
        {
            return exists != null;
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
                case Component component:
                    component.EngineDestroy();
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            // DestroyImmediate does exactly what Destroy does here. In Unity, Destroy is put off
            // until the end of the frame and only DestroyImmediate acts at once.
            Destroy(obj);
        }

        // Moves the object's root GameObject into the DontDestroyOnLoad scene.
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject gameObject = obj as GameObject ?? (obj as Component)?.gameObject;
            if (!IsAlive(gameObject))
            {
                return;
            }
            gameObject.transform.root.gameObject.sceneField = SceneManagement.SceneManager.DontDestroyScene;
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
    }
}
