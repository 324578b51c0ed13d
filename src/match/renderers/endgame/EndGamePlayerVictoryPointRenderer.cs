using iron.match.components;
using TMPro;
using UnityEngine;

namespace iron.match.renderers.endgame
{
    /// <summary>
    /// This class renders a player's total number of victory points at the end of the game.
    /// </summary>
    public class EndGamePlayerVictoryPointRenderer : VersionedSubscriber<EndGamePlayerDataComponent>
    {
        #region Public Fields
        
        [SerializeField] private TMP_Text vpText = null;

        #endregion
        
        #region Implemented Abstracts
        
        /// <summary>
        /// This function is called by the parent class to update the player's victory point count on the UI.
        /// </summary>
        protected override void dirtyUpdate()
        {
            // The victory-point text is filled from the Castles value.
            vpText.text = model.Castles.ToString();
        }

        #endregion
    }
}
