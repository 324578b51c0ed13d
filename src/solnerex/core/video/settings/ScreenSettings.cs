namespace solnerex.core.video.settings
{
	/// <summary>
	/// The screen size and mode the player chose.
	/// </summary>
	public class ScreenSettings
	{
		public ScreenResolution Resolution { get; set; }

		public bool IsWindowed { get; set; }
	}
}
