/*
 * Shows a lobby game's minimum karma as a pip count, tinted with restrictedColor when the
 * authenticated player's karma is below it; with no minimum it shows 1 in the original color. The
 * text component and its starting color come from the same object at start, and the display is
 * redrawn in dirtyUpdate from the subscribed GameDetailsComponent.
 */
using AsmodeeNet.Foundation;
using iron.match.util;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace iron.asmodee
{
    public class LobbyGameMinKarmaRenderer : VersionedSubscriber<GameDetailsComponent>
    {
        [SerializeField] private Color restrictedColor = Color.red;

        private TMP_Text karmaText;
        private Color defaultColor;

        protected override void start()
        {
            base.start();
            karmaText = GetComponent<TMP_Text>();
            // Captured once, so the restore below always uses the prefab's own color.
            defaultColor = karmaText.color;
        }

        protected override void dirtyUpdate()
        {
            // A zero or negative minimum counts as no requirement.
            if (model.MinKarma <= 0)
            {
                karmaText.color = defaultColor;
                karmaText.text = 1.ToString();
            }
            else
            {
                int playerKarma = CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.AuthenticatedPlayer.Karma;
                // Raw karma values are compared, while the display shows the minimum converted to
                // pips.
                karmaText.color = playerKarma < model.MinKarma ? restrictedColor : defaultColor;
                karmaText.text = RankUtil.ConvertKarmaToPipAmount(model.MinKarma).ToString();
            }
        }
    }
}
