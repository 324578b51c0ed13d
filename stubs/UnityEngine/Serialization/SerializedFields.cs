// Stand-in for the Unity engine's serializer (internal): which fields of a component are serialized, and the empty
// values it gives those left null when a component is made (strings, arrays, lists and serializable classes).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class SerializedFields
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // The serialized fields: public or marked [SerializeField], of the type and its bases.
        internal static IEnumerable<FieldInfo> Of(Type type)
        {
            for (; type is not null; type = type.BaseType)
            {
                foreach (var field in type.GetFields(Flags).Where(IsSerialized))
                {
                    yield return field;
                }
            }
        }

        internal static bool IsSerialized(FieldInfo field)
        {
            return !field.IsInitOnly && !field.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(field.FieldType)
                && (field.IsPublic || field.IsDefined(typeof(SerializeField)));
        }

        internal static void FillDefaults(object target)
        {
            foreach (var field in Of(target.GetType()).Where(f => f.GetValue(target) is null))
            {
                object empty = Empty(field.FieldType);
                if (empty is not null)
                {
                    field.SetValue(target, empty);
                }
            }
        }

        private static object Empty(Type type)
        {
            if (type == typeof(string))
            {
                return "";
            }
            if (type.IsArray)
            {
                return Array.CreateInstance(type.GetElementType(), 0);
            }
            bool serializable = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)
                || (type.IsSerializable && !type.IsAbstract && !typeof(Object).IsAssignableFrom(type));
            if (!serializable || type.IsValueType || type.GetConstructor(Flags & ~BindingFlags.DeclaredOnly, Type.EmptyTypes) is null)
            {
                return null;
            }
            object value = Activator.CreateInstance(type, true);
            FillDefaults(value);
            return value;
        }
    }
}
