/*
 * Presents the end-of-match scoreboard and then animates a stat-by-stat tie-break reveal. Show
 * takes the first result as the winner and copies the list in that order. It then shuffles
 * results.players. The copy fills one instantiated list row per player, and the shuffled list
 * fills the fixed player slots. After setting the prompt's animator bools, Show starts
 * runTieBreakSequence. That sequence reveals up to four stats in turn and marks slots that score
 * below the winner with Death, until one slot remains. GameOver is cleared by Show and set again
 * only through ContinueToGameOver.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using solnerex.core.commands;
using IronCanis;
using IronCanis.data.attributes;
using IronCanis.networking.messages;
using UnityEngine;
using Utils;
using CommandUtil = solnerex.core.commands.CommandUtil;

namespace iron.match.ui
{
    public class EndGamePrompt : MonoBehaviour
    {
        [SerializeField]
        private Animator animator;

        [SerializeField]
        private List<SubscriptionProvider> playerProviders;

        [SerializeField]
        private SubscriptionProvider endGameProvider;

        [SerializeField]
        private Transform listRoot;

        [SerializeField]
        private SubscriptionProvider playerItemPrefab;

        /// <summary>
        /// Seconds waited before the first stat reveal, after each stat and before ScoreEnd.
        /// </summary>
        [SerializeField]
        private float m_AnimWaitTime = 3f;

        /// <summary>
        /// Hashed once; each name must match a bool parameter in the animator controllers. Death is
        /// set on the player slots' own Animators, the rest on the prompt's animator.
        /// </summary>
        private static readonly int Scoring = Animator.StringToHash("Scoring");
        private static readonly int PromptOn = Animator.StringToHash("PromptOn");
        private static readonly int VictoryPoints = Animator.StringToHash("VictoryPoints");
        private static readonly int Death = Animator.StringToHash("Death");
        private static readonly int Stats1 = Animator.StringToHash("Stats1");
        private static readonly int Stats2 = Animator.StringToHash("Stats2");
        private static readonly int Stats3 = Animator.StringToHash("Stats3");
        private static readonly int Stats4 = Animator.StringToHash("Stats4");
        private static readonly int ScoreEnd = Animator.StringToHash("ScoreEnd");

        public bool GameOver { get; private set; }

        private IronBaseMatch ironMatch;
        /// <summary>
        /// Reads one tie-break stat from a player's end-game data; StatQuery pairs it with the
        /// animator bool that reveals that stat.
        /// </summary>
        private delegate int GetEndGameStateValue(iron.match.components.EndGamePlayerDataComponent playerDataComponent);

        private struct StatQuery
        {
            public GetEndGameStateValue GetValue;
            public int AnimatorHash;
        }

        /// <summary>
        /// Every remaining player is measured against this component's values for each stat.
        /// </summary>
        private iron.match.components.EndGamePlayerDataComponent winnerDataComponent;

        public void Show(MatchResults results)
        {
            // The copy keeps the original order for the list rows; an empty players list fails at
            // index 0.
            List<PlayerResults> resultsList = new List<PlayerResults>(results.players);
            PlayerResults winnerResults = results.players[0];
            results.players.Shuffle();

            GameOver = false;
            ironMatch = solnerex.core.Finder.FindOrThrow<IronBaseMatch>();

            var data = ironMatch.MatchData;

            // endGameProvider gets the full results together with a clone of the winner's player
            // entity.
            var endGameData = new iron.match.components.EndGameDataComponent(results, winnerResults);
            var winnerPlayer = data.AnimationEntities.GetPlayerByAccount(winnerResults.accountID);
            var winnerEndGameData = new solnerex.core.data.composition.DataComposition(
                    endGameData,
                    winnerPlayer.Clone());
            endGameProvider.Data = winnerEndGameData;

            // One row per result is instantiated under listRoot in the original order, and the
            // row's index i is passed into its data.
            for(int i = 0; i < resultsList.Count; i++)
            {
                var playerResults = resultsList[i];

                var player = data.AnimationEntities.GetPlayerByAccount(playerResults.accountID);
                var playerEndGameData = new iron.match.components.EndGamePlayerDataComponent(
                        playerResults.accountID,
                        (string)player.GetAttribute(Canis.attributes.TCAttributes.Name).Value,
                        i,
                        playerResults.castles,
                        playerResults.totalLand,
                        playerResults.supply,
                        playerResults.ironThroneIndex,
                        playerResults.house);

                // The winner is matched by accountID.
                if(playerResults.accountID == winnerResults.accountID)
                {
                    winnerDataComponent = playerEndGameData;
                }

                var data_comp = new solnerex.core.data.composition.DataComposition(
                    playerEndGameData,
                    player.Clone());
                GameObjectUtil.InstantiateWithDataComposition(playerItemPrefab, 
                        listRoot, data_comp, false);
            }

            // Fills the fixed slots in shuffled order, so results.players.Count must not exceed
            // playerProviders.Count.
            for(int i = 0; i < results.players.Count; i++)
            {
                var playerResults = results.players[i];

                var player = data.AnimationEntities.GetPlayerByAccount(playerResults.accountID);
                var playerEndGameData = new iron.match.components.EndGamePlayerDataComponent(
                        playerResults.accountID,
                        (string)player.GetAttribute(Canis.attributes.TCAttributes.Name).Value,
                        i,
                        playerResults.castles,
                        playerResults.totalLand,
                        playerResults.supply,
                        playerResults.ironThroneIndex,
                        playerResults.house);

                var data_comp = new solnerex.core.data.composition.DataComposition(
                    playerEndGameData,
                    player.Clone());

                playerProviders[i].gameObject.SetActive(true);

                playerProviders[i].Data = data_comp;
            }

            // Slots beyond the player count are hidden.
            for(int i = results.players.Count; i < playerProviders.Count; i++)
            {
                playerProviders[i].gameObject.SetActive(false);
            }
            
            animator.SetBool(Scoring, true);
            animator.SetBool(PromptOn, true);
            
            // The sequence starts only after the Scoring and PromptOn bools are set.
            CommandUtil.Execute(runTieBreakSequence());
        }

        private IEnumerator runTieBreakSequence()
        {
            // VictoryPoints is raised only in Feast for Crows matches; the first wait happens
            // either way.
            if (ironMatch.Match.FeastForCrows)
            {
                animator.SetBool(VictoryPoints, true);
            }
            
            yield return new WaitForSeconds(m_AnimWaitTime);
            // The candidates are the slots holding data, in slot order.
            var remainingPlayers = playerProviders.Where(provider => provider.Data != null).ToList();
            var queries = new List<StatQuery>()
            {
                new StatQuery
                {
                    AnimatorHash = Stats1,
                    GetValue = component => component.Castles
                    
                },
                new StatQuery
                {
                    AnimatorHash = Stats2,
                    GetValue = component => component.Regions
                },
                new StatQuery
                {
                    AnimatorHash = Stats3,
                    GetValue = component => component.Supplies
                },
                new StatQuery
                {
                    AnimatorHash = Stats4,
                    GetValue = component => component.Throne
                }
            };
            // Removal is deferred. Slots flagged while checking one stat get Death and leave
            // remainingPlayers at the start of the next iteration, before the next stat is
            // revealed. Example with three players: for Stats1 the winner has 5 castles, A has 5
            // and B has 3, so B is flagged. Next pass B is removed, two remain and Stats2 is
            // shown. If A then has fewer regions, A is removed on the third pass and the loop
            // breaks. Slots flagged after Stats4 never get Death.
            var playersToRemove = new List<SubscriptionProvider>();
            for(int i = 0; i < queries.Count; i++)
            {
                var query = queries[i];
                for (int j = 0; j < playersToRemove.Count; j++)
                {
                    playersToRemove[j].GetComponent<Animator>().SetBool(Death, true);
                    remainingPlayers.Remove(playersToRemove[j]);
                }
                playersToRemove.Clear();
                // With one slot left, no further stats are revealed.
                if (remainingPlayers.Count == 1)
                {
                    break;
                }

                animator.SetBool(query.AnimatorHash, true);
                
                yield return new WaitForSeconds(m_AnimWaitTime);
                
                for(int j = 0; j < remainingPlayers.Count; j++)
                {
                    var playerDataComponent = remainingPlayers[j].Data.GetOne<components.EndGamePlayerDataComponent>();
                    // Only strictly lower values are removed, so a tie with the winner keeps that
                    // slot for the next stat.
                    if (playerDataComponent != winnerDataComponent &&
                        query.GetValue(playerDataComponent) < query.GetValue(winnerDataComponent))
                    {
                        playersToRemove.Add(remainingPlayers[j]);
                    }
                }
            }

            // A final wait follows the last reveal or the early break, then ScoreEnd is set.
            yield return new WaitForSeconds(m_AnimWaitTime);
            animator.SetBool(ScoreEnd, true);
        }

        /// <summary>
        /// Sets GameOver, which stays false from Show until this call.
        /// </summary>
        public void ContinueToGameOver()
        {
            GameOver = true;
        }
    }
}
