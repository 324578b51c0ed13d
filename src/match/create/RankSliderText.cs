/*
 * Labels a rank slider. Whole positions 1 to 15 show rank thresholds from 600 to 2000 in steps of
 * 100, and any other value falls back to the base text. The slider's maximum is capped at the step
 * whose 100-point band holds the authenticated player's RankScore.
 */
using System.Collections.Generic;
using AsmodeeNet.Foundation;
using com.daysofwonder;

namespace iron.match.create
{
    public class RankSliderText : CreateMatchSliderText
    {
        /// <summary>
        /// Keys are floats compared exactly, so a fractional slider value finds no entry and uses
        /// the base text.
        /// </summary>
        private static Dictionary<float, int> sliderValueRankMap = new Dictionary<float, int>
        {
            { 1, 600 },
            { 2, 700 },
            { 3, 800 },
            { 4, 900 },
            { 5, 1000 },
            { 6, 1100 },
            { 7, 1200 },
            { 8, 1300 },
            { 9, 1400 },
            { 10, 1500 },
            { 11, 1600 },
            { 12, 1700 },
            { 13, 1800 },
            { 14, 1900 },
            { 15, 2000 }
        };

        protected override string convertSliderValueToText(float sliderValue)
        {
            if (sliderValueRankMap.ContainsKey(sliderValue))
            {
                return sliderValueRankMap[sliderValue].ToString(System.Globalization.CultureInfo.CurrentCulture);
            }
            else
            {
                return base.convertSliderValueToText(sliderValue);
            }
        }

        protected override float maxSliderValue
        {
            get
            {
                var myRank = CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.AuthenticatedPlayer.RankScore;

                var rankValue = 0f;
                foreach (var offering in sliderValueRankMap)
                {
                    // Example: a RankScore of 1250 lies in [1200, 1300), so the maximum is 7. A
                    // score below 600 or at 2100 and above matches no band, and the maximum stays
                    // 0.
                    if (myRank >= offering.Value && myRank < offering.Value + 100)
                    {
                        rankValue = offering.Key;
                        break;
                    }
                }

                return rankValue;
            }
        }
    }
}
