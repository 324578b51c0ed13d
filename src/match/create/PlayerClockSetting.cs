/*
 * Turns a slider position into a per-player clock length, shows it as friendly text and writes it
 * into the match options as "playerClock" in seconds. Each IncrementSettings entry covers a slider
 * range and gives a base time plus a per-step increment. ReadyToStart is always true, so this
 * setting never blocks starting a match.
 */
using TMPro;
using iron.util;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace iron.match.create
{
    public class PlayerClockSetting : MonoBehaviour, IConfigureMatchOptions
    {
        [System.Serializable]
        private class IncrementSettings
        {
            [Tooltip("Min slider value to use these settings")]
            public int sliderStart;

            [Tooltip("Max slider value to use these settings")]
            public int sliderEnd;

            [Tooltip("Measured in seconds")]
            public int baseClockTime;

            [Tooltip("Measured in seconds")]
            public int baseActionTime;

            [Tooltip("Percentage of clock time as action time")]
            public float actionTimeMod;

            [Tooltip("Measured in seconds")]
            public int clockIncrement;
        }

        public bool ReadyToStart
        {
            get { return true; }
        }

        [SerializeField]
        private Slider slider = null;

        [SerializeField]
        private TMP_Text playerClockText = null;

        [SerializeField]
        private IncrementSettings[] incrementSettings = default;

        private int clockSeconds = 0;
        private int actionTime = 0;


        private void Start()
        {
            // Primes clockSeconds and the label from the slider's starting value, so Configure has
            // a value even if the slider is never moved.
            UpdateSliderValue(slider.value);
        }

        public void Configure(Dictionary<string, string> matchOptions)
        {
            matchOptions["playerClock"] = clockSeconds.ToString();
        }

        public void UpdateSliderValue(float sliderValue)
        {
            int roundedSliderValue = Mathf.RoundToInt(sliderValue);

            // Entries are checked in order and the loop never stops early, so with overlapping
            // ranges the last match wins; a value in no range keeps the previous clockSeconds and
            // actionTime.
            foreach (var increment in incrementSettings)
            {
                if (roundedSliderValue >= increment.sliderStart && roundedSliderValue <= increment.sliderEnd)
                {
                    // Example: sliderStart 5, baseClockTime 300, clockIncrement 60 and a slider at
                    // 7 give 300 + 2 * 60 = 420 seconds.
                    clockSeconds = increment.baseClockTime + (roundedSliderValue - increment.sliderStart) * increment.clockIncrement;
                    // Example: with 420 seconds, baseActionTime 10 and actionTimeMod 0.1, this
                    // gives 10 + round(42) = 52.
                    actionTime = increment.baseActionTime + Mathf.RoundToInt(clockSeconds * increment.actionTimeMod);
                }
            }

            // Multiplied by 1000 because DurationToString takes milliseconds.
            playerClockText.text = DurationToString(clockSeconds * 1000);
        }

        public static string DurationToString(int milliseconds) { return TimeUtil.MsToFriendlyTimeRemaining(milliseconds, 1, 1, 30); }
    }
}
