/*
 * Shows a panel for the local player when no special objective was scored, with a localized
 * message and the player's public objective card. Show binds the data, sets the panel animator's
 * Visible bool and resets Complete. One frame later it turns on the objective card's animator.
 * Hide clears both bools. Event_AnimationComplete sets Complete, and callers poll Complete or
 * Animating to know when to move on.
 */
using System.Collections;
using Canis.utils.localization;
using solnerex.core;
using solnerex.core.match;
using solnerex.core.util;
using iron.util;
using IronCanis.data;
using IronCanis.data.attributes;
using Lotus.Util.Attributes;
using TMPro;
using UnityEngine;
using Command = solnerex.core.commands.Command;

namespace iron.match.animation
{
	public class NoObjectiveScoredPresent : MonoBehaviour
	{
		[HideInInspector] public bool Complete;

		[SerializeField] private Animator animator;
		[SerializeField] private SubscriptionProvider localPlayerProvider;
		[SerializeField] private SubscriptionProvider publicObjectiveProvider;
		
		[SerializeField] private Animator publicObjectiveAnimator;

		[SerializeField] private TMP_Text noScoreText;
		
		
		/// <summary>
		/// The local player is looked up again on every read, so it follows whatever the match
		/// reports at that moment.
		/// </summary>
		private EntityComponent localPlayer => Finder.FindOrThrow<IronBaseMatch>().GetLocalPlayerEntity();

		private EntityComponent publicObjective
		{
			get
			{
				// Scans the cards of the "ObjectivesHand" child and returns the first one with the
				// Objective frame, or null when none matches.
				foreach (var card in localPlayer.GetChildByName("ObjectivesHand").Children)
				{
					var frame = card.GetAttribute(IronAttributes.CardFrame).Value;
					if (frame == CardFrames.Objective)
						return card;
				}

				return null;
			}
		}

		private static readonly int On = Animator.StringToHash("On");
		private static readonly int Visible = Animator.StringToHash("Visible");

		public bool Animating
		{
			get
			{
				// Animating stays true while any layer's current state has not finished its first
				// pass (normalizedTime below 1); a looping state counts as done after one loop.
				for (int i = 0; i < animator.layerCount; i++)
				{
					if (animator.GetCurrentAnimatorStateInfo(i).normalizedTime < 1)
						return true;
				}

				return false;
			}
		}

		public void Show()
		{
			var localPlayer = Finder.FindOrThrow<IronBaseMatch>().GetLocalPlayerEntity();
			localPlayerProvider.Data = localPlayer;
			noScoreText.text = "match.affc.noSpecialObjective".LT();

			publicObjectiveProvider.Data = publicObjective;
			publicObjectiveProvider.gameObject.SetActive(true);
			
			animator.SetBool(Visible, true);
			// Visible is set in this frame and the objective animator's On is set in the next one.
			StartCoroutine(delayedShowPublicObjective());

			// Complete is reset on every Show, so a true left from an earlier showing is cleared
			// until Event_AnimationComplete runs again.
			Complete = false;
		}

		private IEnumerator delayedShowPublicObjective()
		{
			// Waiting one frame starts the panel's Visible transition before the objective card's
			// On bool is set.
			yield return null;
			publicObjectiveAnimator.SetBool(On, true);
		}

		public void Hide()
		{
			animator.SetBool(Visible, false);
			publicObjectiveAnimator.SetBool(On, false);
		}

		public void Event_AnimationComplete()
		{
			Complete = true;
		}
	}
}
