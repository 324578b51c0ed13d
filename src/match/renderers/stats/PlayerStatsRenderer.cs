using UnityEngine;
using TMPro;
using iron.match.components;
using solnerex.core.match;
using Canis.utils.localization;

namespace iron.match.renderers.stats
{
    /// <summary>
    /// This class renders Player Statistics.
    /// </summary>
    public class PlayerStatsRenderer : VersionedSubscriber<PlayerStatsDataComponent>
    {
        #region Public Fields

        [SerializeField] private TMP_Text playerName = null;
        [SerializeField] private TMP_Text place = null;
        [SerializeField] private TMP_Text score = null;
        [SerializeField] private TMP_Text regions = null;
        [SerializeField] private TMP_Text supplies = null;
        [SerializeField] private TMP_Text throne = null;

        #endregion

        #region Implemented Abstracts

        /// <summary>
        /// This function is called by the parent class to update the values of all text elements.
        /// </summary>
        protected override void dirtyUpdate()
        {
            // Name comes from the lowercase model while the other fields read Model.
            playerName.text = model.Name;
            // The place number is embedded in the localization key, so each possible place value
            // needs its own matchend.place entry.
            var placement = L.LT($"matchend.place.{Model.Place}");
            place.text = placement;
            score.text = Model.Score.ToString();
            regions.text = Model.Regions.ToString();
            supplies.text = Model.Supplies.ToString();
            throne.text = Model.Throne.ToString();
        }

        #endregion
    }
}
