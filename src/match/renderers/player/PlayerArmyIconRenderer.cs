/*
 * Toggles an army icon's glows: the filled glow shows only when filled and not over the limit, the
 * over-limit glow replaces it, and the broken glow is independent.
 */
using UnityEngine.UI;
using solnerex.app.game;
using UnityEngine;
using Canis.fsm;

namespace iron.match.renderers.player
{
	public class PlayerArmyIconRenderer : MonoBehaviour
	{
		[SerializeField] GameObject filledGlow, overLimitGlow, brokenGlow;

		public void UpdateIcon(bool filled, bool overLimit, bool broken)
		{
			filledGlow.SetActive(filled && !overLimit);
			overLimitGlow.SetActive(overLimit);
			brokenGlow.SetActive(broken);
		}
	}
}
