using UnityEngine;

namespace solnerex.core.video.settings
{
	public static class ScreenResolutionUtil
	{
		/// <summary>
		/// Keeps the sizes of at least 1280 x 720, and the display's own size whatever it is.
		/// </summary>
		public static bool DefaultFilterWithNative(ScreenResolution resolution)
		{
			Resolution native = Screen.currentResolution;
			return (resolution.Width >= 1280 && resolution.Height >= 720)
				|| (resolution.Width == native.width && resolution.Height == native.height);
		}
	}
}
