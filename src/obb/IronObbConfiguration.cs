/*
 * Supplies the expansion-file settings. The asset URL comes from the ObbURL config entry, and both
 * startup scenes are "Main". Download state is tracked in PlayerPrefs against ClientVersion.
 */
using DC.Obb;
using iron.prefs;
using solnerex.core.settings.playerPrefs;
using solnerex.core.Unity.SOLNEREX;
using UnityEngine;
using UnityEngine.SceneManagement;
using solnerex.platform.solnerex;

namespace iron.obb
{
	class IronObbConfiguration : ObbConfiguration
	{
		private const string OBB_KEY = "ObbVersion";
		private const string INTERNAL_OBB_KEY = "ObbVersion_Internal";
		public override string ObbAssetUrl
		{
			get
			{
				// Adds a trailing slash to the configured base address.
				return $"{Prefs.ObbURL.Get().Get()}/";
			}
		}
		public override string ClientVersion
		{
			get { return "1.0.0.1290"; }
		}

		public override string AndroidStartupScene
		{
			get { return "Main"; }
		}

		public override string NonAndroidStartupScene
		{
			get { return "Main"; }
		}

		public override bool ObbDownloaded
		{
			// True only when the stored value equals the current ClientVersion, so changing that
			// string reads as not downloaded.
			get { return PlayerPrefs.GetString(OBB_KEY) == ClientVersion; }
			set
			{
				if (value)
				{
					PlayerPrefs.SetString(OBB_KEY, ClientVersion);
					// Both branches remove the internal key, and PlayerPrefs.Save then writes the
					// change to disk.
					PlayerPrefs.DeleteKey(INTERNAL_OBB_KEY);
				}
				else
				{
					PlayerPrefs.DeleteKey(OBB_KEY);
					PlayerPrefs.DeleteKey(INTERNAL_OBB_KEY);
				}
				PlayerPrefs.Save();
			}
		}

		public override bool LicenseRequired { get { return true; } }
	}
}
