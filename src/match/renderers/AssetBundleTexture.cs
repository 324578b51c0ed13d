/*
 * Base for renderers that fetch a texture by name from a bundle supplied by AssetBundleProvider.
 * The texture is passed to the subclass's loadTexture. A missing bundle logs an error. A missing
 * asset is skipped without calling loadTexture.
 */
using iron.bundles;
using UnityEngine;

namespace iron.match.renderers
{
    public abstract class AssetBundleTexture : Subscriber<solnerex.core.match.EntityComponent>
    {
        Texture bundleTexture;

        protected abstract void loadTexture(Texture texture);

        protected void loadAsset(string bundleName, string assetName)
        {
            var bundle = solnerex.core.Finder.FindOrThrow<AssetBundleProvider>().GetAssetBundle(bundleName);

            if (bundle != null)
            {
                // Kept in a field so the loaded texture stays referenced by this renderer.
                bundleTexture = bundle.LoadAsset<Texture>(assetName);

                if (bundleTexture != null)
                {
                    loadTexture(bundleTexture);
                }
            }
            else
            {
                Debug.LogError("Unable to load " + assetName + " out of " + bundleName + ", the bundle does not exist!");
            }
        }
    }
}
