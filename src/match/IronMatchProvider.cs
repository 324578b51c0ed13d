/*
 * Keeps a catalogue of match setups keyed by scenario id and starts offline matches. The catalogue
 * is filled at Start from the assigned match and campaign lists. CreateMatch gives the current
 * account id to the human player and executes a StartOfflineMatch command. GetMatchData returns
 * Clone of the stored setup.
 */
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using IronCanis.controllers;
using Canis;
using Canis.utils;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.device;
using solnerex.core.io;
using Asmodee;
using Google.Protobuf.Collections;
using iron.asmodee.analytics;
using iron.match.commands;
using Networking;
using UnityEngine;
using IronCanis.match;
using AsmodeeNet.Foundation;
using AsmodeeNet.Network.ScalableServer;
using Canis.utils.ids;

namespace iron.match
{
    public class IronMatchProvider : MonoBehaviour
    {
        public List<IronMatchInitData> matches;

        public List<IronMatchInitData> campaigns;
        
        /// <summary>
        /// Campaigns are added after matches, so a campaign with the same scenarioID replaces the
        /// match entry.
        /// </summary>
        Dictionary<string, IronMatchInitData> matchDataManager = new Dictionary<string, IronMatchInitData>();

        // Start is called before the first frame update
        void Start()
        {
            foreach (var match in matches)
            {
                AddMatch(match);
            }

            foreach (var match in campaigns)
            {
                AddMatch(match);
            }
        }

        public void AddMatch(IronMatchInitData match)
        {
            matchDataManager[match.scenarioID] = match;
        }
        
        public void CreateMatch(IronMatchInitData matchInitData)
        {
            // The key is only logged.
            string matchKey = matchInitData.ValueForOption("scenario", "");
            
            Debug.Log(string.Format("[IronOfflineMatchProvider] Creating match for key: {0} matchInitData: {1}", matchKey, matchInitData));
            
            var AccountProviderID = getAccountProviderID();
            // Only the first human player gets the id. Find returns null when there is no human,
            // and setting the field then throws.
            matchInitData.players.Find(a => a.isHuman).accountID = AccountProviderID;

            var command = new StartOfflineMatch(matchInitData,  AccountProviderID);                    
            CommandUtil.Execute(command);
        }

        public MatchInitData GetMatchData(string matchKey)
        {
            if (matchDataManager.TryGetValue(matchKey, out var match))
            {
                return match.Clone();
            }
            // The fallback scans matches. When nothing matches, Find yields null and Clone then
            // throws.
            return matches.Find(m => m.scenarioID == matchKey).Clone();
        }

        /// <summary>
        /// Chooses the id the same way as IronBaseMatch.GetLocalAccountID: the web id when logged
        /// in, otherwise the device identifier's hash code.
        /// </summary>
        private static AccountID getAccountProviderID()
        {
            //NOTE: it would be best to have a static reference to a manager of some kind, but as there is no manager 
            //for the Login providers it is re-referenced everytime. Linq is also not being used (which can be tidied up)
            if (CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.AuthenticationState ==
                AuthenticationState.LoggedIn)
            {
                return new AccountID(CoreApplication.Instance.ScalableServerManager
                    .AuthenticationWorkflow.AuthenticatedPlayer.WWWId);
            }

            return new AccountID(DeviceUniqueIdentifier.ID.GetHashCode());
        }
    }

}
