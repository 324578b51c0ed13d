using UnityEngine;

namespace solnerex.core.client
{
	/// <summary>
	/// Leaves the application: when asked from the scene's quit controls, or at once from anywhere.
	/// </summary>
	public class ExitApplicationControl : MonoBehaviour
	{
		public static void GlobalForceQuit()
		{
			Application.Quit();
		}

		public void RequestQuit()
		{
			GlobalForceQuit();
		}
	}
}
