/*
 * Unlocks UI according to a stored integer progress preference. Awake picks either the tutorial
 * preference or one of four campaign-house preferences. Each OnEnable compares the stored value to
 * progressRequired and, from that one result, toggles objects, animator bools and button
 * interactivity.
 */
using solnerex.core.settings.playerPrefs.definitions;

using IronCanis.data;

using UnityEngine;
using UnityEngine.UI;

namespace gamelib.ui
{
	/// <summary>
	/// Pairs an Animator with the name of a bool parameter, so both can be set from the inspector.
	/// </summary>
	[System.Serializable]
	public struct AnimationBool
	{
		public AnimationBool(Animator pAnim, string pAnimName)
		{
			anim = pAnim;
			animName = pAnimName;
		}
		
		public Animator anim;
		public string animName;
	}

	public class ProgressionUnlocker : MonoBehaviour
	{
		[SerializeField] private ProgressType progressType;
		[SerializeField] private FamilyHouses campaignHouse;

		[SerializeField] private int progressRequired;

		[SerializeField] private GameObject[] activateObjects;

		[SerializeField] private AnimationBool[] animatorBools;
		[SerializeField] private Button[] interactiveButtons;

		private IntPrefDefinition progressPref;

		private void Awake()
		{
			// A progressType other than the two listed leaves progressPref null.
			switch (progressType)
			{
				case ProgressType.Tutorial:
					progressPref = iron.prefs.Prefs.TutorialProgress;
					break;
				case ProgressType.Campaign:
					progressPref = getPrefForCampaignHouse(campaignHouse);
					break;
			}
		}

		private void OnEnable()
		{
			// Unity runs Awake before OnEnable, so the preference is chosen first. With
			// progressRequired 3 and a stored value of 2, everything is locked, while a stored 3
			// unlocks.
			setAccess(progressRequired <= progressPref.Get().Get());
		}

		private void setAccess(bool unlocked)
		{
			foreach (GameObject go in activateObjects)
			{
				go.SetActive(unlocked);
			}

			bool isLocked = !unlocked;
			foreach (AnimationBool pair in animatorBools)
			{
				// Animator bools receive the locked state, the inverse of what objects and buttons
				// get.
				pair.anim.SetBool(pair.animName, isLocked);
			}

			foreach (Button b in interactiveButtons)
			{
				b.interactable = unlocked;
			}
		}

		private IntPrefDefinition getPrefForCampaignHouse(FamilyHouses familyHouse)
		{
			switch (familyHouse)
			{
				case FamilyHouses.Lannister:
					return iron.prefs.Prefs.LannisterCampaignProgress;
				case FamilyHouses.Tyrell:
					return iron.prefs.Prefs.TyrellCampaignProgress;
				case FamilyHouses.Baratheon:
					return iron.prefs.Prefs.BaratheonCampaignProgress;
				case FamilyHouses.Greyjoy:
					return iron.prefs.Prefs.GreyjoyCampaignProgress;
			}

			// Houses other than Lannister, Tyrell, Baratheon and Greyjoy have no campaign
			// preference.
			return null;
		}
	}
}
