using TMPro;
using UnityEngine;
using iron.match.components;
using solnerex.core;
using Canis.utils.localization;

namespace iron.match.renderers.endgame
{
    /// <summary>
    /// This class renders the name of the winner of the game in the "WINNER IS..." text.
    /// </summary>
    public class WinnerTextRenderer : VersionedSubscriber<EndGameDataComponent>
    {
        #region Public Fields
        
        [SerializeField] private TMP_Text winner = null;

        #endregion
        
        #region Implemented Abstracts
        
        /// <summary>
        /// This function is called by the parent class to update the winner's name on the UI.
        /// </summary>
        protected override void dirtyUpdate()
        {
            var accountID = model.Winner.accountID;
            // The winner's name comes from the match's player entity for that account, passed into
            // the localized template.
            var pE = Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities.GetPlayerByAccount(accountID);
            winner.text = L.LT("matchend.win", pE.GetAttribute(Canis.attributes.TCAttributes.Name).Value);
        }

        #endregion
    }
}
