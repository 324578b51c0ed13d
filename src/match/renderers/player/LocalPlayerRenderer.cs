/*
 * Binds this object's SubscriptionProvider to the local player once match data is initialized, and
 * sets the animator's PlayerClock flag from whether the match is online. It also opens the deck
 * and objective inspection panels on request. Both open methods rely on ironMatch found in Start.
 * In tutorials they are blocked except in the Tutorial03 scenario.
 */
using UnityEngine;
using solnerex.core;
using System.Collections;
using cutscenes;
using IronCanis.match;

namespace iron.match.renderers.player
{
	public class LocalPlayerRenderer : MonoBehaviour
	{
		readonly int INSPECTION_ON_HASH = Animator.StringToHash("On");
		readonly int PLAYER_CLOCK_HASH = Animator.StringToHash("PlayerClock");
		[SerializeField] Animator localPlayerAnimator;
		[SerializeField] SubscriptionProvider deckInspectionProvider;
		[SerializeField] Animator deckInspectionAnim;
		[SerializeField] SubscriptionProvider objectiveInspectionProvider;
		[SerializeField] Animator objectiveInspectionAnim;

		IronBaseMatch ironMatch;

		IEnumerator Start()
		{
			if (Finder.TryFind(out ironMatch))
			{
				while (!ironMatch.MatchData.Initialized)
				{
					yield return null;
				}

				GetComponent<SubscriptionProvider>().Data = ironMatch.GetLocalPlayerEntity();

				if(localPlayerAnimator != null)
				{
					localPlayerAnimator.SetBool(PLAYER_CLOCK_HASH, ironMatch.IsOnline);
				}
			}
		}

		public void OpenDeckInspection()
		{
			IronMatchInitData matchData = ironMatch.Match.matchInitData as IronMatchInitData;

			// If the init data is not IronMatchInitData, scenarioID reads as null, so every
			// tutorial returns here.
			if(ironMatch.IsTutorial && matchData?.scenarioID != "Tutorial03")
			{
				return;
			}

			// The deck panel takes whatever this object's provider holds, which Start set to the
			// local player.
			deckInspectionProvider.Data = GetComponent<SubscriptionProvider>().Data;
			deckInspectionProvider.gameObject.SetActive(true);
			deckInspectionAnim.SetBool(INSPECTION_ON_HASH, true);
		}

		public void OpenObjectiveInspection()
		{
			IronMatchInitData matchData = ironMatch.Match.matchInitData as IronMatchInitData;
			if(ironMatch.IsTutorial && matchData?.scenarioID != "Tutorial03")
			{
				return;
			}

			objectiveInspectionProvider.Data = ironMatch.GetLocalPlayerEntity();
			objectiveInspectionProvider.gameObject.SetActive(true);
			objectiveInspectionAnim.SetBool(INSPECTION_ON_HASH, true);
			Finder.FindOrThrow<CutSceneManager>().FireSignal("ObjectiveButton");
		}
	}
}
