// Stand-in for the Unity engine (UnityEngine): Resources.Load of text assets and prefabs from a folder on disk, and TextAsset.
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
    // type name (full or short) a line; it is loaded once, as an inert asset that Instantiate copies.
    public static class Resources
    {
        private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        public static string Root { get; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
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
            return null;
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
            prefabs[relative] = prefab;
            return prefab;
        }

        internal static void EngineReset()
        {
            prefabs.Clear();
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
