/*
 * Sets the slider's maximum to the pip amount converted from the authenticated player's karma, so
 * an authenticated player must exist when the value is read.
 */
using iron.match.util;
using AsmodeeNet.Foundation;

namespace iron.match.create
{
    public class KarmaSliderText : CreateMatchSliderText
    {
        protected override float maxSliderValue => RankUtil.ConvertKarmaToPipAmount(CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.AuthenticatedPlayer.Karma);
    }
}
