/*
 * Opens the objective inspection panel for whichever player playerProvider currently holds: it
 * copies that data, activates the panel and sets its On animator flag.
 */
using UnityEngine;
using solnerex.core;
using cutscenes;
using IronCanis.match;

namespace iron.match.renderers.player
{
	public class ObjectiveInspectionButton : MonoBehaviour
	{
		static readonly int On = Animator.StringToHash("On");

		[SerializeField] SubscriptionProvider playerProvider, objectiveInspectionProvider;
		[SerializeField] Animator objectiveInspectionAnimator;

		public void Event_OpenObjectiveInspection()
		{
			objectiveInspectionProvider.Data = playerProvider.Data;
			objectiveInspectionProvider.gameObject.SetActive(true);
			objectiveInspectionAnimator.SetBool(On, true);
		}
	}
}
