using iron.match.components;
using TMPro;
using UnityEngine;

namespace iron.match.renderers.endgame
{
    /// <summary>
    /// This class renders a player's number of regions at the end of the game.
    /// </summary>
    public class EndGamePlayerLandAreasRenderer : VersionedSubscriber<EndGamePlayerDataComponent>
    {
        #region Public Fields

        [SerializeField] private TMP_Text landAreasText = null;

        #endregion
        
        #region Implemented Abstracts

        /// <summary>
        /// This function is called by the parent class to update the text on the UI.
        /// </summary>
        protected override void dirtyUpdate()
        {
            // Displays the region count from the end-game data.
            landAreasText.text = model.Regions.ToString();
        }

        #endregion
    }
}
