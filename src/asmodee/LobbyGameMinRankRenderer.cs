/*
 * Shows a lobby game's minimum rank, using the localized unranked label when the minimum is 0.
 * Otherwise it shows the number, tinted with restrictedColor when the authenticated player's
 * RankScore is below it. The text component and its original color are read at start.
 */
using AsmodeeNet.Foundation;
using Canis.utils.localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace iron.asmodee
{
    public class LobbyGameMinRankRenderer : VersionedSubscriber<GameDetailsComponent>
    {
        [SerializeField] private Color restrictedColor = Color.red;

        private TMP_Text rankText;
        private Color defaultColor;

        protected override void start()
        {
            base.start();
            rankText = GetComponent<TMP_Text>();
            defaultColor = rankText.color;
        }

        protected override void dirtyUpdate()
        {
            // Only exactly 0 counts as unranked; any other value is printed as a number.
            if (model.MinRank == 0)
            {
                rankText.color = defaultColor;
                rankText.text = L.LT("pvp.create.minrank.unranked");
            }
            else
            {
                double playerRank = CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.AuthenticatedPlayer.RankScore;
                // The player's rank score is a double and is compared directly with the game's
                // minimum.
                rankText.color = playerRank < model.MinRank ? restrictedColor : defaultColor;
                rankText.text = model.MinRank.ToString();
            }
        }
    }
}
