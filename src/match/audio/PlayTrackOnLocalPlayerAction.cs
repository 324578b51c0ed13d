/*
 * Each frame, checks the selection provider for a new current choice. When the choice's prompt ID
 * is in the configured list, it plays the configured track once.
 */
using System.Collections.Generic;
using Canis.utils.localization;
using iron.match.selection;
using solnerex.core;
using solnerex.core.audio;
using UnityEngine;

namespace iron.match.audio
{
    public class PlayTrackOnLocalPlayerAction : MonoBehaviour
    {
        [SerializeField] private string track;
        [SerializeField] private List<string> soundPrompts;
        private SelectionProvider selectionProvider;
        /// <summary>
        /// Holds the last choice that was checked, so the same choice is not matched again every
        /// frame. A null choice leaves this value unchanged.
        /// </summary>
        private solnerex.core.match.selection.ISelectionNode cachedChoice;
        private void Awake()
        {
            selectionProvider = Finder.FindOrThrow<SelectionProvider>();
        }
        private void Update()
        {
            if (selectionProvider.CurrentChoice != null && selectionProvider.CurrentChoice != cachedChoice)
            {
                cachedChoice = selectionProvider.CurrentChoice;
                // Assumes the prompt is a LocalizableText, because the explicit cast fails for any
                // other runtime type.
                if (soundPrompts.Contains(((LocalizableText)cachedChoice.Prompt).ID))
                {
                    global::lotus.AudioUtil.Play(track, null);
                }
            }
        }
    }
}
