/*
 * Shows or hides this GameObject according to the match's game mode and expansions. Start waits
 * until the match is initialized, then ORs each enabled flag with the matching match setting to
 * get shouldBeActive. It applies the result, inverted when disabledOnActive is set. Later OnEnable
 * calls reapply the same state.
 */
using System.Collections;
using System.Collections.Generic;
using iron.prefs;
using UnityEngine;
using Canis.utils.localization;
using gamelib.data;
using iron.match.components;
using TMPro;

using solnerex.core.settings.playerPrefs.definitions;
using solnerex.core.helpers;
using iron.client.prompt.commands;

namespace iron.match.renderers
{
    public class ActiveOnGameMode : MonoBehaviour
    {
        [SerializeField] bool Tutorial;
        [SerializeField] bool Campaign;
        [SerializeField] bool Standard;
        [SerializeField] bool ADanceWithDragons;
        [SerializeField] bool AFeastForCrows;
        [SerializeField] bool Vassals;
        [SerializeField] bool TidesOfBattle;
		[SerializeField] bool disabledOnActive = false;

        /// <summary>
        /// Guards OnEnable. The first OnEnable runs before Start has computed shouldBeActive, which
        /// is still false then. Without this guard, the object would switch itself off at once.
        /// </summary>
        private bool initialized = false;
        private bool shouldBeActive = false;

        System.Collections.IEnumerator Start()
        {
            var ironMatch = solnerex.core.Finder.FindOrThrow<IronBaseMatch>();

            while (!ironMatch.Initialized())
            {
                yield return null;
            }

            var match = ironMatch.Match;
            var matchInit = (IronCanis.match.IronMatchInitData) match.matchInitData;
            
            // Standard counts only when neither expansion is active. For example, with Standard
            // ticked and Feast for Crows in play, the object stays off unless AFeastForCrows or
            // another matching flag is also ticked.
            shouldBeActive = (Standard && !matchInit.DanceWithDragons && !matchInit.FeastForCrows) ||
                               (ADanceWithDragons && matchInit.DanceWithDragons) ||
                               (AFeastForCrows && matchInit.FeastForCrows) ||
                               (Vassals && ironMatch.Match.IsVassalGame()) ||
                               (TidesOfBattle && matchInit.TidesOfBattle) ||
                               (Tutorial && match.IsTutorial) ||
                               (Campaign && match.IsCampaign);

            setActiveState();

            // Set after the first apply, so only later re-enables go through OnEnable.
            initialized = true;
        }

        private void OnEnable()
        {
            if (initialized)
            {
                setActiveState();
            }
        }

        private void setActiveState()
        {
            if (disabledOnActive)
            {
                this.gameObject.SetActive(!shouldBeActive);
            }
            else
            {
                this.gameObject.SetActive(shouldBeActive);
            }
        }
    }
}
