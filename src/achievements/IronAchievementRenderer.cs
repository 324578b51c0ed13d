/*
 * Draws an IronAchievementData model into an icon, two text fields and a locked overlay whenever
 * the subscribed model is marked dirty.
 */
using solnerex.core.data.composition;
using iron.localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace iron.achievements
{
	public class IronAchievementRenderer : VersionedSubscriber<IronAchievementData>
	{
		[SerializeField] Image icon = null;
		[SerializeField] TMP_Text name = null;
		[SerializeField] TMP_Text description = null;
		[SerializeField] GameObject lockedDisplay = null;

		const string hiddenKey = "achievement.description.Hidden";

		protected override void dirtyUpdate ()
		{
			icon.sprite = Model.Image;
			// Incomplete achievements get a gray tint and an active locked overlay; complete ones
			// are white with the overlay hidden.
			icon.color = Model.Complete ? Color.white : Color.gray;
			lockedDisplay.SetActive (!Model.Complete);

			name.text = Model.Name;
			// Hidden achievements show the localized text for hiddenKey in place of their real
			// description.
			description.text = Model.Hidden ? Canis.utils.localization.L.LT (hiddenKey) : Model.Description;

		}
	}
}
