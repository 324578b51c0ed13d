// Stand-in for the Unity engine (UnityEngine): Object.Instantiate, which copies a GameObject, its children and their
// components' serialized field values (references into the copied hierarchy point at the copies, as in Unity).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public partial class Object
    {
        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null, true);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = Instantiate(original, null, true);
            Transform t = copy is GameObject go ? go.transform : (copy as Component)?.transform;
            if (t is not null)
            {
                t.position = position;
                t.rotation = rotation;
            }
            return copy;
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            // Only a GameObject, or a Component through its GameObject, can be copied here. Any
            // other Object, such as a ScriptableObject, gets the exception below, whereas Unity
            // copies it.
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (!IsAlive(source))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(source, map);
            copy.name = source.name + "(Clone)";
            copy.transform.SetParent(parent, worldPositionStays);
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                CopyFields(pair.Key, pair.Value, map);
            }
            foreach (var go in map.Values.OfType<GameObject>())
            {
                go.isAsset = false;
            }
            GameObject.EngineReconcile(copy);
            return (T)map[original];
        }

        // Builds the copies (kept inert as assets until their fields are set), filling the original-to-copy map.
        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { isAsset = true, tag = source.tag, layer = source.layer };
            copy.SetActive(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var field in typeof(Transform).GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                .Concat(typeof(RectTransform).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
                .Where(f => !f.IsInitOnly && f.Name != "parentField"))
            {
                field.SetValue(copy.transform, field.GetValue(source.transform));
            }
            foreach (var component in source.components.Where(c => !(c is Transform)))
            {
                var added = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.Attach(added);
                if (component is Behaviour behaviour)
                {
                    ((Behaviour)added).enabled = behaviour.enabled;
                }
                map[component] = added;
            }
            foreach (var child in source.transform.children.ToArray())
            {
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        private static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            foreach (var field in SerializedFields.Of(source.GetType()))
            {
                field.SetValue(target, CopyValue(field.GetValue(source), map));
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                case string _:
                    return value;
                case Object obj:
                    return map.TryGetValue(obj, out Object copy) ? copy : obj;
                case Array array:
                    var newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        newArray.SetValue(CopyValue(array.GetValue(i), map), i);
                    }
                    return newArray;
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list)
                    {
                        newList.Add(CopyValue(item, map));
                    }
                    return newList;
                // A UnityEvent field on the copy becomes a new, empty event, so listeners set on
                // the original in the Inspector are lost. Unity copies those persistent listeners
                // along with the other serialized fields.
                case Events.UnityEventBase _:
                    return Activator.CreateInstance(value.GetType());
            }
            Type type = value.GetType();
            if (type.IsValueType || !type.IsSerializable)
            {
                return value;
            }
            object clone = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) is null
                ? RuntimeHelpers.GetUninitializedObject(type)
                : Activator.CreateInstance(type, true);
            CopyFields(value, clone, map);
            return clone;
        }
    }
}
