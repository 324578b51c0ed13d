using iron.match.components;
using TMPro;
using UnityEngine;

namespace iron.match.renderers.endgame
{
    /// <summary>
    /// This class renders a player's total number of castles at the end of the game.
    /// </summary>
    public class EndGamePlayerCastleRenderer : VersionedSubscriber<EndGamePlayerDataComponent>
    {
        #region Public Fields

        [SerializeField] private TMP_Text castleText = null;

        #endregion
        
        #region Implemented Abstracts
        
        /// <summary>
        /// When the data changes this function makes sure text is updated.
        /// </summary>
        protected override void dirtyUpdate()
        {
            // Displays the castle count from the end-game data.
            castleText.text = model.Castles.ToString();
        }

        #endregion
    }
}
