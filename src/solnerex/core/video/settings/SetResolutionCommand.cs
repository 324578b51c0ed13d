using System.Collections;
using System.Linq;
using solnerex.core.commands;
using UnityEngine;

namespace solnerex.core.video.settings
{
	/// <summary>
	/// Resizes the screen, letting every live IScreenResizeHandler prepare before and follow after.
	/// </summary>
	public class SetResolutionCommand : Command
	{
		private readonly int width;
		private readonly int height;
		private readonly bool fullscreen;

		public SetResolutionCommand(int width, int height, bool fullscreen)
		{
			this.width = width;
			this.height = height;
			this.fullscreen = fullscreen;
		}

		protected override IEnumerator execute()
		{
			IScreenResizeHandler[] handlers = Object.AllLiveComponents().OfType<IScreenResizeHandler>().ToArray();
			foreach (IScreenResizeHandler handler in handlers)
			{
				yield return handler.PreScreenResize();
			}
			Screen.SetResolution(width, height, fullscreen);
			// The new size takes effect on the next frame.
			yield return null;
			foreach (IScreenResizeHandler handler in handlers)
			{
				handler.PostScreenResize();
			}
		}
	}
}
