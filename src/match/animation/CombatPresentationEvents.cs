/*
 * Turns parameterless method calls into C# events for combat presentation. Each public Event_
 * method raises only the event with the same name and does nothing when no handler is attached.
 * Listeners subscribe to the events, and whatever drives the combat presentation calls the Event_
 * methods.
 */
using System;
using UnityEngine;

namespace iron.match.animation
{
	public class CombatPresentationEvents : MonoBehaviour
	{
		/// <summary>
		/// A handler must be attached before the matching Event_ method runs; a raise with no
		/// subscribers is dropped, not queued or replayed later.
		/// </summary>
		public event Action IncrementAttackerSupport;
		public event Action IncrementDefenderSupport;
		public event Action UpdateHouseCardStrength;
		public event Action AttackerOverrideReceived;
		public event Action DefenderOverrideReceived;
		public event Action AttackerSupportChangeReceived;
		public event Action DefenderSupportChangeReceived; 
		public event Action AttackerTidesAnimationComplete;
		public event Action DefenderTidesAnimationComplete;
		public event Action TidesCardsUnblock;
		public event Action AttackerReplacedTidesCard;
		public event Action DefenderReplacedTidesCard;

		/// <summary>
		/// This pattern repeats for every pair below: the null-conditional invoke makes each call
		/// safe with zero subscribers and runs the handlers in the order they were added.
		/// </summary>
		public void Event_IncrementAttackerSupport() {
			IncrementAttackerSupport?.Invoke();
		}

		public void Event_IncrementDefenderSupport() {
			IncrementDefenderSupport?.Invoke();
		}

		public void Event_UpdateHouseCardStrength() {
			UpdateHouseCardStrength?.Invoke();
		}

		public void Event_AttackerOverrideReceived() {
			AttackerOverrideReceived?.Invoke();
		}

		public void Event_DefenderOverrideReceived() {
			DefenderOverrideReceived?.Invoke();
		}

		public void Event_AttackerSupportChangeReceived() {
			AttackerSupportChangeReceived?.Invoke();
		}

		public void Event_DefenderSupportChangeReceived() {
			DefenderSupportChangeReceived?.Invoke();
		}
		public void Event_AttackerTidesAnimationComplete() {
			AttackerTidesAnimationComplete?.Invoke();
		}

		public void Event_DefenderTidesAnimationComplete() {
			DefenderTidesAnimationComplete?.Invoke();
		}
		
		public void Event_TidesCardsUnblock() {
			TidesCardsUnblock?.Invoke();
		}

		public void Event_AttackerReplacedTidesCard() {
			AttackerReplacedTidesCard?.Invoke();
		}

		public void Event_DefenderReplacedTidesCard() {
			DefenderReplacedTidesCard?.Invoke();
		}
	}
}
