using UnityEngine;

namespace solnerex.core.device
{
	/// <summary>
	/// The identifier of this device.
	/// </summary>
	public static class DeviceUniqueIdentifier
	{
		public static string ID => SystemInfo.deviceUniqueIdentifier;
	}
}
