/*
 * Settings for downloading Android OBB data: the asset URL, client version, per-platform startup
 * scenes, download state and license requirement.
 */
namespace iron.obb
{
    public interface IObbConfiguration
    {
        string ObbAssetUrl { get; }

        string ClientVersion { get; }

        string AndroidStartupScene { get; }

        string NonAndroidStartupScene { get; }

        bool ObbDownloaded { get; set; }

        bool LicenseRequired { get; }
    }
}
