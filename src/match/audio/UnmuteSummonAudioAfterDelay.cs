/*
 * Waits ten seconds, then sets the "Summon" audio category to the player's SFX volume, or to zero
 * when SFX is muted.
 */
using System.Collections;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.match;
using iron.prefs;
using UnityEngine;

namespace iron.match.audio
{
    public class UnmuteSummonAudioAfterDelay : Command
    {
        protected override IEnumerator execute()
        {
            yield return new WaitForSeconds(10f);
            AudioController.SetCategoryVolume("Summon", Prefs.SFXMuted.Get() ? 0f : Prefs.SFXVolume.Get());
        }
    }
}
