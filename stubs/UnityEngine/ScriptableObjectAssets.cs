// Stand-in for the Unity engine's asset loading (internal): a ScriptableObject asset is "<path>.asset.json" under the
// Resources folder, a JSON object of its serialized fields (nested serializable classes, lists, arrays, enums by
// name); fields it leaves out get the serializer's empty values. The asset is made once and its Awake called.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal static class ScriptableObjectAssets
    {
        private static readonly Dictionary<string, ScriptableObject> loaded = new Dictionary<string, ScriptableObject>();

        internal static ScriptableObject Load(string file, Type type)
        {
            if (loaded.TryGetValue(file, out ScriptableObject asset) && type.IsInstanceOfType(asset))
            {
                return asset;
            }
            if (!File.Exists(file))
            {
                return null;
            }
            asset = (ScriptableObject)Read(JsonDocument.Parse(File.ReadAllText(file)).RootElement, type);
            asset.name = Path.GetFileName(file).Replace(".asset.json", "");
            // Only Awake is called here; Unity also calls OnEnable when it loads a
            // ScriptableObject, which this stub never does.
            type.GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(asset, null);
            return loaded[file] = asset;
        }

        internal static void EngineReset()
        {
            loaded.Clear();
        }

        private static object Read(JsonElement json, Type type)
        {
            if (type == typeof(string))
            {
                return json.GetString();
            }
            if (type.IsEnum)
            {
                return json.ValueKind == JsonValueKind.String ? Enum.Parse(type, json.GetString()) : Enum.ToObject(type, json.GetInt64());
            }
            if (type.IsPrimitive)
            {
                return type == typeof(bool) ? json.GetBoolean() : Convert.ChangeType(json.GetDouble(), type);
            }
            if (type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type item = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(item));
                foreach (JsonElement element in json.EnumerateArray())
                {
                    list.Add(Read(element, item));
                }
                if (!type.IsArray)
                {
                    return list;
                }
                Array array = Array.CreateInstance(item, list.Count);
                list.CopyTo(array, 0);
                return array;
            }
            object value = Activator.CreateInstance(type, true);
            foreach (FieldInfo field in SerializedFields.Of(type))
            {
                if (json.TryGetProperty(field.Name, out JsonElement member))
                {
                    field.SetValue(value, Read(member, field.FieldType));
                }
            }
            SerializedFields.FillDefaults(value);
            return value;
        }
    }
}
