// Stand-in for the Unity engine (UnityEngine): Resources.Load from a folder on disk, and TextAsset.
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

        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            data = Encoding.UTF8.GetBytes(text ?? "");
        }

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

        public byte[] bytes => (byte[])data.Clone();
    }

    // Text assets are files "<Root>/<path>.<any extension>"; prefabs are "<Root>/<path>.prefab.txt"
    // listing one component type full name per line (blank lines and lines starting with # are skipped).
    public static class Resources
    {
        private static readonly Dictionary<string, GameObject> templates = new Dictionary<string, GameObject>();

        public static string Root { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type type)
        {
            string relative = path.Replace('/', Path.DirectorySeparatorChar).Replace('\\', Path.DirectorySeparatorChar);
            if (type.IsAssignableFrom(typeof(GameObject)))
            {
                GameObject prefab = LoadPrefab(Path.Combine(Root, relative));
                if (prefab is not null)
                {
                    return prefab;
                }
            }
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                return LoadText(Path.Combine(Root, relative));
            }
            return null;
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

        private static GameObject LoadPrefab(string fullPath)
        {
            string file = fullPath + ".prefab.txt";
            if (templates.TryGetValue(file, out GameObject cached) && Object.IsAlive(cached))
            {
                return cached;
            }
            if (!File.Exists(file))
            {
                return null;
            }
            var template = new GameObject(Path.GetFileName(fullPath), true);
            foreach (var rawLine in File.ReadAllLines(file))
            {
                string line = rawLine.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                Type componentType = FindType(line);
                if (componentType is null)
                {
                    Debug.LogError("Resources: prefab '" + file + "' names an unknown type '" + line + "'.");
                    continue;
                }
                template.AddComponent(componentType);
            }
            templates[file] = template;
            return template;
        }

        private static Type FindType(string fullName)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetType(fullName);
                if (type is not null)
                {
                    return type;
                }
            }
            return null;
        }
    }
}
