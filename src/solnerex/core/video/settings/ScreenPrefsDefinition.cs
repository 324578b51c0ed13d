using solnerex.core.settings;
using solnerex.core.settings.playerPrefs;
using UnityEngine;

namespace solnerex.core.video.settings
{
	/// <summary>
	/// The stored screen settings: the size and whether the game runs in a window. Unset, they are the screen's own.
	/// </summary>
	public class ScreenPrefsDefinition
	{
		private ulong version;

		public PrefSetting<ScreenSettings> Get()
		{
			return new PrefSetting<ScreenSettings>(read, Set, () => version);
		}

		public void Set(ScreenSettings settings)
		{
			PlayerPrefs.SetInt("screenWidth", settings.Resolution.Width);
			PlayerPrefs.SetInt("screenHeight", settings.Resolution.Height);
			PlayerPrefs.SetInt("screenWindowed", settings.IsWindowed ? 1 : 0);
			PlayerPrefs.Save();
			version++;
		}

		private static ScreenSettings read()
		{
			return new ScreenSettings
			{
				Resolution = new ScreenResolution(PlayerPrefs.GetInt("screenWidth", Screen.width), PlayerPrefs.GetInt("screenHeight", Screen.height)),
				IsWindowed = PlayerPrefs.GetInt("screenWindowed", Screen.fullScreen ? 0 : 1) == 1
			};
		}
	}
}
