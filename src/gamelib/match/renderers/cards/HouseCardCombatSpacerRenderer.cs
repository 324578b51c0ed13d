/*
 * Polls the text's content and active state each frame and on enable, updating the spacer and
 * backer only when either has changed since the last update.
 */
using TMPro;

using UnityEngine;

namespace gamelib.match.renderers.cards
{
	/// <summary>
	/// A basic script that manages the positioning/visibility of the the "combat" string
	/// on a HouseCardRenderer.
	/// </summary>
	public class HouseCardCombatSpacerRenderer : MonoBehaviour
	{
		[SerializeField] private TMP_Text text;
		[SerializeField] private GameObject combatIcons;
		[SerializeField] private GameObject combatIconSpacer;
		[SerializeField] private GameObject backer;
		
		private string cachedText;
		private bool cachedActive;

		private void OnEnable()
		{
			updateSpacer();
		}

		private void Update()
		{
			if (text.text != cachedText || cachedActive != text.IsActive())
			{
				updateSpacer();
			}
		}

		private void updateSpacer()
		{
			cachedText = text.text;
			cachedActive = text.IsActive();

			// The spacer shows whenever the combat text is hidden or empty.
			combatIconSpacer.SetActive(!text.IsActive() || string.IsNullOrEmpty(text.text));
			// && binds tighter than ||, so the backer shows for visible non-empty text or for
			// active combat icons. A change to combatIcons alone is not cached and triggers no
			// update.
			backer.SetActive(text.IsActive() && !string.IsNullOrEmpty(text.text) || combatIcons.activeSelf);
		}
	}
}
