// Stand-in for the Unity engine (UnityEngine): AssetBundle. A bundle is a file; nothing is read from it.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private static readonly List<AssetBundle> loaded = new List<AssetBundle>();

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            var bundle = new AssetBundle { name = Path.GetFileName(path) };
            loaded.Add(bundle);
            return bundle;
        }

        // Nothing is read from the file: an asset is a blank placeholder of that name.
        public T LoadAsset<T>(string name) where T : Object, new()
        {
            return new T { name = name };
        }

        public static void UnloadAllAssetBundles(bool unloadAllObjects)
        {
            foreach (var bundle in loaded)
            {
                Destroy(bundle);
            }
            loaded.Clear();
        }
    }
}
