using System.Collections;

namespace solnerex.core.video.settings
{
	/// <summary>
	/// Told before and after the screen is resized by a SetResolutionCommand.
	/// </summary>
	public interface IScreenResizeHandler
	{
		IEnumerator PreScreenResize();

		void PostScreenResize();
	}
}
