using UnityEngine;

namespace iron.obb
{
	/// <summary>
	/// Abstract MonoBehaviour form of IObbConfiguration. Concrete settings can then be attached to
	/// a GameObject and found through GetComponent&lt;IObbConfiguration&gt;, as ObbBehaviour does.
	/// </summary>
	public abstract class ObbConfiguration : MonoBehaviour, IObbConfiguration
	{
		public abstract string ObbAssetUrl { get; }
		public abstract string ClientVersion { get; }
		public abstract string AndroidStartupScene { get; }
		public abstract string NonAndroidStartupScene { get; }

		public abstract bool ObbDownloaded { get; set; }

		public abstract bool LicenseRequired { get; }
	}
}
