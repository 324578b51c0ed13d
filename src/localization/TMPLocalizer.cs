using Canis.utils.localization;
using TMPro;
using UnityEngine;

namespace localization
{
	/// <summary>
	/// Shows the localized string of its key in the text beside it, again whenever the strings are reloaded.
	/// </summary>
	[RequireComponent(typeof(TMP_Text))]
	public class TMPLocalizer : MonoBehaviour
	{
		[SerializeField] private string locKey;

		public string LocKey
		{
			get => locKey;
			set
			{
				locKey = value;
				refresh();
			}
		}

		private void OnEnable()
		{
			TextLocalization.HumbleLibrary.StringsUpdated += refresh;
			refresh();
		}

		private void OnDisable()
		{
			TextLocalization.HumbleLibrary.StringsUpdated -= refresh;
		}

		private void refresh()
		{
			if (!string.IsNullOrEmpty(locKey))
			{
				GetComponent<TMP_Text>().text = L.LT(locKey);
			}
		}
	}
}
