/*
 * Slider configurer that always reports ready and writes the slider value, converted to text by
 * the base SliderText, into the options under sliderOption.
 */
using System.Collections.Generic;
using Canis.client.localization;
using Canis.client.version;
using Canis.definitions;
using solnerex.core.settings.playerPrefs;
using gamelib.match.create;
using iron.ui;
using iron.util;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace iron.match.create
{
    public class CreateMatchSliderText : SliderText, IConfigureMatchOptions
    {
        [SerializeField]
        private string sliderOption;

        protected virtual float maxSliderValue => slider.maxValue;

        public bool ReadyToStart => true;

        private void OnEnable()
        {
            // Reapplied on each enable; by default maxSliderValue is the slider's own max, so only
            // subclasses that override it change the range.
            slider.maxValue = maxSliderValue;
        }

        public void Configure(Dictionary<string, string> matchOptions)
        {
            if (sliderOption != null)
            {
                matchOptions[sliderOption] = convertSliderValueToText(slider.value);
            }
        }
    }
}
