/*
 * Text-field configurer. It clears its field whenever enabled, reports not ready and shows the
 * required frame until the text reaches minLength (unless it is optional), and writes the text
 * into the options under its key.
 */
using System.Collections.Generic;
using solnerex.core.settings.playerPrefs;
using gamelib.match.create;
using iron.prefs;
using TMPro;
using UnityEngine;

namespace iron.match.create
{
    public class CreateMatchOptionInput : MonoBehaviour, IConfigureMatchOptions
    {
        [SerializeField]
        private TMP_InputField optionInput;

        [SerializeField]
        private string matchOption;

        [SerializeField]
        private bool optional;

        [SerializeField]
        private GameObject requiredFieldFrame;

        [SerializeField]
        private int minLength = 3;

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so optional fields are always ready; other fields need
        /// at least minLength characters, so "ab" with the default of 3 is not ready.
        /// </summary>
        public bool ReadyToStart => optional || !string.IsNullOrEmpty(optionInput.text) && optionInput.text.Length >= minLength;

        private void OnEnable()
        {
            optionInput.text = string.Empty;
        }

        private void Update()
        {
            if (requiredFieldFrame != null)
            {
                requiredFieldFrame.SetActive(!ReadyToStart);
            }
        }

        public void Configure(Dictionary<string, string> matchOptions)
        {
            if (matchOption != null)
            {
                matchOptions[matchOption] = optionInput.text ?? string.Empty;
            }
        }
    }
}
