/*
 * Builds the init data for an offline match from the template that the match provider returns for
 * preludeGameKey, then runs it through a StartOfflineMatch command. There are two paths. If the
 * scenario ID contains "Campaign" and a game file exists at its path, the saved IronGameState
 * bytes are loaded, the match is flagged as a reconnect, and the game ID, seed and AI account IDs
 * are taken from the save. Otherwise a random game ID is drawn and each player gets an account ID.
 * In both paths the first player in the list is the local player.
 */
using System.Linq;
using AsmodeeNet.Foundation;
using AsmodeeNet.Network.ScalableServer;
using Canis;
using canis.act;
using Canis.utils.ids;
using Google.Protobuf;
using IronCanis.data;
using IronCanis.match;
using IronCanis.networking.protobuf;
using gamelib.gameacts.commands;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.device;
using solnerex.core.fileio;
using solnerex.core.logging;
using solnerex.core.prefs;
using iron.match.commands;
using iron.match.create.components;
using iron.util;
using UnityEngine;

namespace iron.match.create
{
    public class CreatePreludeMatchController : MonoBehaviour
    {
        public void StartPreludeMatch(string preludeGameKey)
        {
            // Mutes the "Summon" audio category before the match starts; nothing in this method
            // restores it.
            AudioController.SetCategoryVolume("Summon", 0);

            // FindOrThrow throws if no IronMatchProvider exists, and the cast throws if the
            // provider returns anything other than IronMatchInitData for this key.
            IronMatchInitData offlineData = (IronMatchInitData)Finder.FindOrThrow<IronMatchProvider>().GetMatchData(preludeGameKey);
            AccountID localAccountID;
            // Resuming needs both conditions, a campaign scenario and a save file on disk; any
            // other case starts a new game.
            if (offlineData.scenarioID.Contains("Campaign") && SOLNEREXFileIO.File.Exists(IronPaths.GetGamePath(offlineData.scenarioID)))
            {
                byte[] bytes = System.IO.File.ReadAllBytes(IronPaths.GetGamePath(offlineData.scenarioID));
                // The raw bytes go into the init data for the match to restore from, while the
                // parsed state is only used here to read the game ID and AI configuration.
                offlineData.ironGameState = bytes;
                IronGameState state = IronGameState.Parser.ParseFrom(bytes);
                offlineData.IsReconnect = true;
                offlineData.gameID = new GameID(state.GameId);
                // Reuses the saved game ID as the random seed, so a resumed game gets the same
                // seed each time it loads.
                offlineData.randomSeed = (int)offlineData.gameID._ID;
                AccountID owner = null;
                // The owner is the authenticated player's WWWId when signed in, or otherwise an ID
                // derived from the device identifier's hash code.
                if (CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.AuthenticationState == AuthenticationState.Authenticated)
                {
                    owner = new AccountID(CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.AuthenticatedPlayer.WWWId);
                }
                else
                {
                    owner = new AccountID(DeviceUniqueIdentifier.ID.GetHashCode());
                }
                // First() throws if ironPlayers is empty; the first entry is treated as the local
                // player.
                offlineData.ironPlayers.First().accountID = owner;

                // For every AI player in the saved configuration, any init player whose starting
                // house matches the AI's house takes the AI's account ID. For example, a saved AI
                // on Greyjoy passes its ID to the Greyjoy seat. Houses without a case leave
                // players unchanged.
                for (int i = 0; i < state.Configuration.AiPlayers.Count; i++)
                {
                    IronAIPlayer ai = state.Configuration.AiPlayers.ToArray()[i];
                    foreach (IronPlayerMatchInitData human in offlineData.ironPlayers)
                    {
                        switch (ai.House)
                        {
                            case IronCanis.networking.protobuf.House.Stark:
                                if (human.StartingHouse == FamilyHouses.Stark) human.accountID = new AccountID(ai.AccountId);
                                break;
                            case IronCanis.networking.protobuf.House.Baratheon:
                                if (human.StartingHouse == FamilyHouses.Baratheon) human.accountID = new AccountID(ai.AccountId);
                                break;
                            case IronCanis.networking.protobuf.House.Arryn:
                                if (human.StartingHouse == FamilyHouses.Arryn) human.accountID = new AccountID(ai.AccountId);
                                break;
                            case IronCanis.networking.protobuf.House.Greyjoy:
                                if (human.StartingHouse == FamilyHouses.Greyjoy) human.accountID = new AccountID(ai.AccountId);
                                break;
                            case IronCanis.networking.protobuf.House.Tully:
                                if (human.StartingHouse == FamilyHouses.Tully) human.accountID = new AccountID(ai.AccountId);
                                break;
                            case IronCanis.networking.protobuf.House.Lannister:
                                if (human.StartingHouse == FamilyHouses.Lannister) human.accountID = new AccountID(ai.AccountId);
                                break;
                            case IronCanis.networking.protobuf.House.Targaryen:
                                if (human.StartingHouse == FamilyHouses.Targaryen) human.accountID = new AccountID(ai.AccountId);
                                break;
                        }
                    }
                }
            }
            else
            {
                // A new game gets a random non-negative int as its ID, and the seed is the same
                // number.
                offlineData.gameID = new GameID(new System.Random().Next());
                offlineData.randomSeed = (int)offlineData.gameID._ID;
                foreach (IronPlayerMatchInitData human in offlineData.ironPlayers)
                {
                    // Every human seat gets the same local identity (the signed-in WWWId, or
                    // otherwise the device hash), and non-human seats get a default AccountID.
                    human.accountID = human.isHuman ? CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.AuthenticationState == AuthenticationState.Authenticated ?
                    new AccountID(CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.AuthenticatedPlayer.WWWId) :
                    new AccountID(DeviceUniqueIdentifier.ID.GetHashCode()) :
                    new AccountID();
                }
            }

            // This is read after both branches, so it picks up whichever account ID was assigned
            // to the first player above.
            localAccountID = offlineData.ironPlayers[0].accountID;

            // Tutorial is checked first, so a scenario ID containing both words gets only the
            // isTutorial option.
            if (offlineData.scenarioID.Contains("Tutorial"))
            {
                offlineData.AddOption("isTutorial", "True");
            }
            else if (offlineData.scenarioID.Contains("Campaign"))
            {
                offlineData.AddOption("isCampaign", "True");
            }

            CommandUtil.Execute(new StartOfflineMatch(offlineData, localAccountID));
        }
    }
}
