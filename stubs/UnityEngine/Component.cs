// Stand-in for the Unity engine (UnityEngine): Component, Transform (hierarchy) and Behaviour (enabled).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject?.transform;

        public override string name
        {
            get => gameObject is null ? base.name : gameObject.name;
            set
            {
                if (gameObject is null)
                {
                    base.name = value;
                }
                else
                {
                    gameObject.name = value;
                }
            }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return gameObject.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return gameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return gameObject.GetComponentInParent<T>();
        }

        internal virtual void EngineDestroy()
        {
            gameObject.components.Remove(this);
            Engine.components.Remove(this);
            destroyed = true;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 position { get; set; }

        public Transform parent
        {
            get => parentField;
            set => SetParent(value);
        }

        public int childCount => children.Count;

        internal Transform Root
        {
            get
            {
                Transform current = this;
                while (current.parentField is not null)
                {
                    current = current.parentField;
                }
                return current;
            }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform newParent)
        {
            if (ReferenceEquals(newParent, parentField))
            {
                return;
            }
            for (Transform check = newParent; check is not null; check = check.parentField)
            {
                if (ReferenceEquals(check, this))
                {
                    Debug.LogError("SetParent: '" + name + "' can't become a child of its own descendant.");
                    return;
                }
            }
            bool wasActive = gameObject.activeInHierarchy;
            // A root keeps the scene it had; a child takes its root's scene.
            gameObject.sceneField = gameObject.scene;
            parentField?.children.Remove(this);
            parentField = newParent;
            newParent?.children.Add(this);
            gameObject.EngineActivationCheck(wasActive);
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;

        public bool enabled
        {
            get => enabledField;
            set
            {
                if (enabledField == value)
                {
                    return;
                }
                enabledField = value;
                EngineEnabledChanged();
            }
        }

        public bool isActiveAndEnabled => enabledField && !destroyed && !dying && gameObject is not null && gameObject.activeInHierarchy;

        internal virtual void EngineEnabledChanged()
        {
        }
    }
}
