// Stand-in for the Unity engine (UnityEngine): PlayerPrefs, kept in memory and saved to PlayerPrefs.txt.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    // File format: one "type<TAB>key<TAB>value" line per key, type being int, float or string;
    // backslash, tab, CR and LF in keys and values are escaped as \\, \t, \r and \n.
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.txt";

        private static Dictionary<string, object> values;
        private static string loadedFrom;

        private static string FilePath => Path.Combine(Application.persistentDataPath, FileName);

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out object value) && value is int number ? number : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Values.TryGetValue(key, out object value) && value is float number ? number : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Values[key] = value;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out object value) && value is string text ? text : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value ?? "";
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
        }

        public static void DeleteAll()
        {
            Values.Clear();
        }

        public static void Save()
        {
            var lines = new List<string>();
            foreach (var pair in Values)
            {
                string type = pair.Value is int ? "int" : pair.Value is float ? "float" : "string";
                string value = pair.Value is float number ? number.ToString("R", CultureInfo.InvariantCulture) : pair.Value.ToString();
                lines.Add(type + "\t" + Escape(pair.Key) + "\t" + Escape(value));
            }
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllLines(FilePath, lines);
        }

        // Loaded on first use, and again whenever Application.persistentDataPath changes.
        private static Dictionary<string, object> Values
        {
            get
            {
                string path = FilePath;
                if (values is null || loadedFrom != path)
                {
                    values = Load(path);
                    loadedFrom = path;
                }
                return values;
            }
        }

        private static Dictionary<string, object> Load(string path)
        {
            var loaded = new Dictionary<string, object>();
            if (!File.Exists(path))
            {
                return loaded;
            }
            foreach (var line in File.ReadAllLines(path))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3)
                {
                    continue;
                }
                string key = Unescape(parts[1]);
                string text = Unescape(parts[2]);
                switch (parts[0])
                {
                    case "int":
                        if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int number))
                        {
                            loaded[key] = number;
                        }
                        break;
                    case "float":
                        if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float real))
                        {
                            loaded[key] = real;
                        }
                        break;
                    case "string":
                        loaded[key] = text;
                        break;
                }
            }
            return loaded;
        }

        private static string Escape(string text)
        {
            return text.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n");
        }

        private static string Unescape(string text)
        {
            var result = new StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '\\' && i + 1 < text.Length)
                {
                    i++;
                    char next = text[i];
                    result.Append(next == 't' ? '\t' : next == 'r' ? '\r' : next == 'n' ? '\n' : next);
                }
                else
                {
                    result.Append(c);
                }
            }
            return result.ToString();
        }

        internal static void EngineReset()
        {
            values = null;
            loadedFrom = null;
        }
    }
}
