/*
 * Runs a ShowCutSceneCommand for the inspector-set cutSceneKey each time a UI pointer click hits
 * this object.
 */
using solnerex.core.commands;

using UnityEngine;
using UnityEngine.EventSystems;

namespace cutscenes
{
	public class ShowCutSceneOnClick : MonoBehaviour, IPointerClickHandler
	{
		public string cutSceneKey;

		public void OnPointerClick(PointerEventData eventData)
		{
			CommandUtil.Execute(new ShowCutSceneCommand(cutSceneKey));
		}
	}
}
