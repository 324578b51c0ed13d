// Stand-in for the Unity engine (UnityEngine): Resources.Load of text assets, prefabs and ScriptableObject assets from a folder on disk, and TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] data;

        internal TextAsset(string name, byte[] bytes)
        {
            this.name = name;
            data = bytes;
        }

        public byte[] bytes => data;

        public string text
        {
            get
            {
                using (var reader = new StreamReader(new MemoryStream(data), Encoding.UTF8, true))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }

    // Text assets are files "<Root>/<path>.<any extension>". A prefab is "<Root>/<path>.prefab.txt", one component
    // type name (full or short) a line; it is loaded once, as an inert asset that Instantiate copies. As the text holds
    // no references, a serialized field of a component or GameObject type is set to the prefab's own component of that
    // type (or its GameObject), when it has one, and an empty serialized list of a component type holds the prefab's
    // other components of that type, in their order.
    public static class Resources
    {
        private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        public static string Root { get; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        // A prefab at that path, else a text asset.
        public static Object Load(string path)
        {
            return Load(path, typeof(GameObject)) ?? Load(path, typeof(TextAsset));
        }

        public static Object Load(string path, Type type)
        {
            string relative = path.Replace('/', Path.DirectorySeparatorChar).Replace('\\', Path.DirectorySeparatorChar);
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                return LoadText(Path.Combine(Root, relative));
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = LoadPrefab(relative);
                return type == typeof(GameObject) ? prefab : prefab?.GetComponent(type);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                return ScriptableObjectAssets.Load(Path.Combine(Root, relative + ".asset.json"), type);
            }
            return null;
        }

        // Every prefab under the folder (and its subfolders) that has a T.
        public static T[] LoadAll<T>(string path) where T : Component
        {
            string folder = Path.Combine(Root, path.Replace('/', Path.DirectorySeparatorChar));
            if (!Directory.Exists(folder))
            {
                return new T[0];
            }
            return Directory.GetFiles(folder, "*.prefab.txt", SearchOption.AllDirectories)
                .OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Path.GetRelativePath(Root, f))
                .Select(f => LoadPrefab(f.Substring(0, f.Length - ".prefab.txt".Length)).GetComponent<T>())
                .Where(c => c is not null)
                .ToArray();
        }

        private static GameObject LoadPrefab(string relative)
        {
            if (prefabs.TryGetValue(relative, out GameObject cached) && !cached.destroyed)
            {
                return cached;
            }
            string file = Path.Combine(Root, relative + ".prefab.txt");
            if (!File.Exists(file))
            {
                return null;
            }
            var prefab = new GameObject(Path.GetFileName(relative)) { isAsset = true };
            foreach (var line in File.ReadAllLines(file).Select(l => l.Trim()).Where(l => l.Length > 0))
            {
                Type componentType = FindType(line);
                if (componentType is null)
                {
                    Debug.LogError("Prefab " + relative + ": no component type " + line);
                    continue;
                }
                prefab.AddComponent(componentType);
            }
            foreach (var component in prefab.components)
            {
                Wire(component, prefab);
            }
            prefabs[relative] = prefab;
            return prefab;
        }

        internal static void EngineReset()
        {
            prefabs.Clear();
            ScriptableObjectAssets.EngineReset();
        }

        private static void Wire(Component component, GameObject prefab)
        {
            foreach (var field in SerializedFields.Of(component.GetType()).Where(f => f.GetValue(component) is null))
            {
                object value = field.FieldType == typeof(GameObject) ? prefab
                    : typeof(Component).IsAssignableFrom(field.FieldType) ? prefab.GetComponent(field.FieldType) : null;
                field.SetValue(component, value);
            }
            foreach (var field in SerializedFields.Of(component.GetType()).Where(f => f.FieldType.IsGenericType
                && f.FieldType.GetGenericTypeDefinition() == typeof(List<>) && typeof(Component).IsAssignableFrom(f.FieldType.GetGenericArguments()[0])))
            {
                if (field.GetValue(component) is System.Collections.IList { Count: 0 } list)
                {
                    foreach (var other in prefab.components.Where(c => c != component && field.FieldType.GetGenericArguments()[0].IsInstanceOfType(c)))
                    {
                        list.Add(other);
                    }
                }
            }
        }

        private static Type FindType(string name)
        {
            Type[] types = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(a => a.GetExportedTypes()).ToArray();
            return types.FirstOrDefault(t => t.FullName == name) ?? types.FirstOrDefault(t => t.Name == name);
        }

        private static TextAsset LoadText(string fullPath)
        {
            string folder = Path.GetDirectoryName(fullPath);
            string name = Path.GetFileName(fullPath);
            if (!Directory.Exists(folder))
            {
                return null;
            }
            string file = Directory.GetFiles(folder)
                .Where(f => Path.GetFileNameWithoutExtension(f) == name)
                .OrderBy(f => f, StringComparer.Ordinal)
                .FirstOrDefault();
            return file is null ? null : new TextAsset(name, File.ReadAllBytes(file));
        }
    }
}
