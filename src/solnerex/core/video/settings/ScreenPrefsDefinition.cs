namespace solnerex.core.video.settings
{
	/// <summary>
	/// The stored screen settings.
	/// </summary>
	public class ScreenPrefsDefinition
	{
	}
}
