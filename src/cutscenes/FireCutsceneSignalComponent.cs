/*
 * Lets a UnityEvent set up in the inspector fire a cut-scene signal through a parameterless public
 * method.
 */
namespace cutscenes
{
	using UnityEngine;
	using UnityEngine.EventSystems;

	public class FireCutsceneSignalComponent : MonoBehaviour
	{
		[SerializeField]
		private string signal;

		public void Event_FireSignal()
		{
			var csm = solnerex.core.Finder.FindOrThrow<CutSceneManager>();
			csm.FireSignal(this.signal);
		}
	}
}
