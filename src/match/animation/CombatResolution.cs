/*
 * Fills a combat result panel from the animation-side entities, shows it until the user gives any
 * input, then hides it again. The match is looked up first, then the attacker, defender and their
 * optional cards are bound to subscription providers. Next the two final scores and the winner
 * line are written. Only then is the panel activated and the coroutine waits, so the caller must
 * run DoCombatResolution as a coroutine for anything to appear.
 */
using System.Collections;
using Canis.attributes;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.match;
using iron.match.commands;
using IronCanis.data;
using IronCanis.data.attributes;
using IronCanis.networking.messages.effect;
using Lotus.Util.Attributes;
using TMPro;
using UnityEngine;

namespace iron.match.animation
{
    public class CombatResolution : MonoBehaviour {
        [SerializeField] private SubscriptionProvider attackingPlayer;
        [SerializeField] private SubscriptionProvider defendingPlayer;
        [SerializeField] private SubscriptionProvider attackingCard;
        [SerializeField] private SubscriptionProvider defendingCard;
        [SerializeField] private TMP_Text attackingText;
        [SerializeField] private TMP_Text defendingText;
        [SerializeField] private TMP_Text winnerText;

        private bool userClicked = false;

        public IEnumerator DoCombatResolution(CombatResolutionEffect resolutionEffect, CombatInfo combatInfo)
        {
	        // FindOrThrow throws when no match exists, so no panel field is touched in that case.
	        var ironMatch = Finder.FindOrThrow<IronBaseMatch>();
	        
	        attackingPlayer.Data = ironMatch.MatchData.AnimationEntities
		        .GetPlayerByAccount(combatInfo.Attacker);

	        // The card slot reference may be left unassigned, and then the attacking card is
	        // skipped entirely; when it is assigned, it is hidden for combats without an attacking
	        // card.
	        if (attackingCard != null)
	        {
		        if (combatInfo.AttackingCard != null)
		        {
			        // Cards come from the All lookup by entity id, while players go through
			        // GetPlayerByAccount with an account id.
			        attackingCard.Data = ironMatch.MatchData.AnimationEntities.All[combatInfo.AttackingCard];
			        attackingCard.gameObject.SetActive(true);
		        }
		        else attackingCard.gameObject.SetActive(false);
	        }

	        defendingPlayer.Data = ironMatch.MatchData.AnimationEntities
		        .GetPlayerByAccount(combatInfo.Defender);
	        if (defendingCard != null)
	        {
		        if (combatInfo.DefendingCard != null)
		        {
			        defendingCard.Data = ironMatch.MatchData.AnimationEntities.All[combatInfo.DefendingCard];
			        defendingCard.gameObject.SetActive(true);
		        }
		        else defendingCard.gameObject.SetActive(false);
	        }
	        
	        attackingText.text = "Final Score: " + resolutionEffect.attackerScore;
	        defendingText.text = "Final Score: " + resolutionEffect.defenderScore;
	        // A null winner clears the label, so text from an earlier combat never stays on
	        // screen.
	        if (resolutionEffect.winner != null)
	        {
		        var player = ironMatch.MatchData.AnimationEntities.GetPlayerByAccount(resolutionEffect.winner);
		        var playerNameAttribute = player.GetAttribute(TCAttributes.Name);
		        var playerName = playerNameAttribute.Value;

		        winnerText.text = playerName + " Wins!";
	        }
	        else winnerText.text = string.Empty;
	        
	        // The panel is activated only after every field is set, so it never shows half-filled
	        // data.
	        gameObject.SetActive(true);
	        // The input wait is stepped by hand, one MoveNext per frame through the yield of null,
	        // until it reports that it is finished.
	        var waitForInput = new WaitForAnyInput(false);
	        while (waitForInput.MoveNext()) yield return null;
	        
	        // Hiding happens only after the input, so the caller's coroutine resumes once the
	        // panel has closed.
	        gameObject.SetActive(false);
        }
    }
}
