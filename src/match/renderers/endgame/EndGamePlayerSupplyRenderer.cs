using iron.match.components;
using TMPro;
using UnityEngine;

namespace iron.match.renderers.endgame
{
    /// <summary>
    /// This class renders a player's total number of supplies at the end of the game.
    /// </summary>
    public class EndGamePlayerSupplyRenderer : VersionedSubscriber<EndGamePlayerDataComponent>
    {
        #region Public Fields

        [SerializeField] private TMP_Text supplyText = null;

        #endregion
        
        #region Implemented Abstracts

        /// <summary>
        /// This function is called by the parent class to update the player's supply data on the UI.
        /// </summary>
        protected override void dirtyUpdate()
        {
            // Displays the supply count from the end-game data.
            supplyText.text = model.Supplies.ToString();
        }

        #endregion
    }
}
