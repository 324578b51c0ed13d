using TMPro;
using UnityEngine;
using iron.match.components;

namespace iron.match.renderers.endgame
{
    /// <summary>
    /// This class renders a player's total number of iron throne points at the end of the game.
    /// </summary>
    public class EndGamePlayerIronThroneRenderer : VersionedSubscriber<EndGamePlayerDataComponent>
    {
        #region Public Fields

        [SerializeField] private TMP_Text throneText = null;

        #endregion
        
        #region Implemented Abstracts
        
        /// <summary>
        /// This function is called by the parent class to update the text on the UI.
        /// </summary>
        protected override void dirtyUpdate()
        {
            // Displays the Iron Throne value from the end-game data.
            throneText.text = model.Throne.ToString();
        }

        #endregion
    }
}
