/*
 * Loads asset bundles by name from StreamingAssets/Bundles on first request and caches them;
 * OnDestroy unloads all loaded asset bundles together with their loaded objects and empties the
 * cache.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace iron.bundles
{
  public class AssetBundleProvider : MonoBehaviour
  {
    private Dictionary<string, AssetBundle> loadedAssetBundles;

    private void Awake()
    {
      loadedAssetBundles = new Dictionary<string, AssetBundle>();
    }

    private void OnDestroy()
    {
      AssetBundle.UnloadAllAssetBundles(true);
      loadedAssetBundles.Clear();
    }

    public AssetBundle GetAssetBundle(string bundleName)
    {
      AssetBundle bundle;
      // Later requests for the same name return the cached bundle without reading the file again.
      if (!loadedAssetBundles.TryGetValue(bundleName, out bundle))
      {
        bundle = AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath, "Bundles", bundleName));
        loadedAssetBundles.Add(bundleName, bundle);
      }

      return bundle;
    }
  }
}
