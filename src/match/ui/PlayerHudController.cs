/*
 * Drives HUD visibility through animator bools. SetHudVisibility sets RevealUI on every HUD
 * animator and then on every player animator. SetPlayersVisibility touches only the player
 * animators. SetChatVisibility sets WildlingBid on the player animators.
 */
using System.Collections.Generic;
using UnityEngine;

namespace iron.match.ui
{
	public class PlayerHudController : MonoBehaviour
	{
		[SerializeField]
		private List<Animator> hudAnimators;
		
		[SerializeField]
		private List<Animator> playerAnimators;

		private readonly int SHOW_HASH = Animator.StringToHash("RevealUI");
		/// <summary>
		/// Chat visibility uses the animator parameter named WildlingBid, so player controllers
		/// need that bool for SetChatVisibility to have any effect.
		/// </summary>
		private readonly int CHAT_SHOW_HASH = Animator.StringToHash("WildlingBid");

		public void SetHudVisibility(bool visible)
		{
			foreach (var animator in hudAnimators)
			{
				animator.SetBool(SHOW_HASH, visible);   
			}

			SetPlayersVisibility(visible);
        }

        public void SetPlayersVisibility(bool visible)
        {
            foreach (var animator in playerAnimators)
            {
                animator.SetBool(SHOW_HASH, visible);
            }
        }
        
        public void SetChatVisibility(bool visible)
        {
	        foreach (var animator in playerAnimators)
	        {
		        animator.SetBool(CHAT_SHOW_HASH, visible); 
	        }
        }
	}
}
