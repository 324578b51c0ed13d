/*
 * Runs the children, marks the current match as leaving and over, then hands off a separate
 * coroutine that loads a fixed match. That coroutine subscribes to the scene-unload event, shows
 * the RestoreGameToFixed scene, and waits until the unload handler has set sceneDidUnload and the
 * transition has finished. It then fills the Tutorial02 match data with account IDs, a tutorial
 * option and the game state bytes from the Tutorial02ReloadGame resource. Finally it mutes the
 * Summon audio category and starts an offline match.
 */
using AsmodeeNet.Foundation;
using Canis;
using Canis.attributes;
using Canis.utils;
using Canis.utils.ids;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.data.composition;
using solnerex.core.match.commands;
using solnerex.core.settings.debug.opts;
using solnerex.serialization.cereal.json;
using IronCanis.match;
using IronCanis.data;
using IronCanis.exceptions;
using IronCanis.messages;
using IronCanis.messages.client.connection;
using IronCanis.networking.messages.english;
using IronCanis.networking.protobuf;
using IronCanis.security;
using IronCanis.settings;
using iron.bootstrap;
using iron.chat;
using iron.match.match;
using iron.match.subscriptions;
using iron.networking;
using iron.scenes;
using Logging;
using Logging.appenders;
using Networking;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using IronCanis.text;
using UnityEngine;
using iron.match;

namespace iron.match.sequences
{
    public class RestoreGameToFixedSequence : IronSequenceCommand
    {
        /// <summary>
        /// Holds the restore resource loaded in reconnect.
        /// </summary>
        TextAsset gameRestore;
        /// <summary>
        /// Set by reloadMatch and polled by reconnect; nothing in the class resets it.
        /// </summary>
        bool sceneDidUnload;

        [SequenceCommandConstructor("RestoreGameToFixed")]
        public RestoreGameToFixedSequence(SequenceID id, string name, IList<Command> sequence) : base(id, name, sequence) { }

        protected override IEnumerator executeSequence()
        {
            if ( sequence != null )
            {
                for (int i = 0; i < sequence.Count; i++)
                {
                    var seq = sequence[i];
                    while (seq.MoveNext())
                    {
                        yield return seq.Current;
                    }
                }
            }

            var iMatch = Finder.TryFind<IronBaseMatch>();
            // TryFind may find nothing, and Unity's implicit bool check then skips setting the
            // flags.
            if (iMatch)
            {
                iMatch.LeavingPlaymat = true;
                iMatch.MatchData.SetGameOver();
            }

            // reconnect is started through CommandUtil.Execute rather than yielded, so this
            // sequence finishes here while the reload goes on separately.
            CommandUtil.Execute(reconnect());
        }

        System.Collections.IEnumerator reconnect()
        {
            // Subscribing before DisplayScene means the unload event cannot fire before the
            // handler is attached.
            CoreApplication.Instance.SceneTransitionManager.SceneDidUnload += reloadMatch;
            CoreApplication.Instance.SceneTransitionManager.DisplayScene( SceneNames.RestoreGameToFixed, AsmodeeNet.Foundation.SceneTransitionManager.TransitionType.LyNoLy, 0, false);
            
            var matchData = (IronMatchInitData)Finder.FindOrThrow<IronMatchProvider>().GetMatchData("Tutorial02");

            // Both conditions must hold before continuing: the old scene has unloaded and the
            // transition manager is no longer transitioning.
            while (!sceneDidUnload || CoreApplication.Instance.SceneTransitionManager.IsTransitioning)
            {
                yield return null;
            }

            foreach (var player in matchData.ironPlayers)
            {
                // Players without an account get a new AccountID, so the first player's ID read
                // below is not null.
                if (player.accountID == null)
                {
                    player.accountID = new AccountID();
                }
            }

            var p1AccID = matchData.ironPlayers[0].accountID;

            matchData.AddOption("isTutorial", "True"); 

            gameRestore = (TextAsset)Resources.Load("Tutorial02ReloadGame");

            // The same bytes are stored raw as the match's game state and are also parsed below to
            // read the game ID.
            matchData.ironGameState = gameRestore.bytes;


            var matchDataGameState = IronGameState.Parser.ParseFrom(gameRestore.bytes);

            matchData.IsReconnect = true;

            matchData.gameID = new GameID(matchDataGameState.GameId);
            // The random seed is derived from the parsed game ID, so the same resource gives the
            // same seed.
            matchData.randomSeed = (int)matchData.gameID._ID;

            AudioController.SetCategoryVolume("Summon", 0);

            CommandUtil.Execute(new iron.match.commands.StartOfflineMatch(matchData, p1AccID));
        }

        private void reloadMatch(UnityEngine.SceneManagement.Scene scene)
        {
            // The handler unsubscribes itself, so it reacts to a single unload only.
            CoreApplication.Instance.SceneTransitionManager.SceneDidUnload -= reloadMatch;
            sceneDidUnload = true;
        }

        public override bool Blocking
        {
            get 
            {
                return false;
            }
        }
    }
}
