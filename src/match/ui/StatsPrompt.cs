/*
 * Opens the player stats prompt and keeps one row for each non-vassal player, ranked by score. The
 * first Event_ShowPrompt builds the rows, each from a DataComposition holding a clone of the
 * player entity and a PlayerStatsDataComponent. Later calls recompute those stats in place from
 * the stored entity. After either path, the rows are sorted, and each row's place and sibling
 * index are updated, so the on-screen order follows the ranking.
 */
using System.Collections.Generic;
using System.Linq;
using Canis.utils.ids;
using solnerex.core;
using solnerex.core.data.composition;
using solnerex.core.match;
using IronCanis.data;
using IronCanis.data.attributes;
using iron.match.components;
using UnityEngine;
using UnityEngine.UI;
using Canis.utils.localization;
using Canis.attributes;

namespace iron.match.ui {
    public class StatsPrompt : MonoBehaviour {
        [SerializeField] private Animator animator;

        [SerializeField] private SubscriptionProvider playerItemPrefab;
        [SerializeField] private Transform listRoot;

        private static readonly int PromptOn = Animator.StringToHash("PromptOn");

        /// <summary>
        /// Kept in ranking order. Each show assigns it a newly sorted list.
        /// </summary>
        private List<SubscriptionProvider> playerStatProviders;

        /// <summary>
        /// Set after the first show. From then on, rows are only updated and re-sorted, so the set
        /// of rows is fixed at that first show.
        /// </summary>
        private bool initializedPlayers;

        public void Event_ShowPrompt() {
            animator.SetBool(PromptOn, true);

            var matchData = Finder.FindOrThrow<IronBaseMatch>();

            if (!initializedPlayers) {
                var accountEntities = matchData.MatchData.AnimationEntities.AllPlayers();
                // The capacity counts all players, but vassals are skipped, so the list can end up
                // shorter.
                playerStatProviders = new List<SubscriptionProvider>(accountEntities.Count);
                foreach (var accountEntity in accountEntities) {
                    // A null IsVassal counts as not being a vassal, so a player without the
                    // attribute still gets a row.
                    if (!(accountEntity.GetAttribute(IronAttributes.IsVassal).Value ?? false)) {
                        // The row gets a clone of the player entity. Later refreshes read from
                        // that stored entity, which shares the live one's attributes.
                        var comp = new DataComposition(accountEntity.Clone(), constructStatsComponent(accountEntity));
                        var instance = GameObjectUtil.InstantiateWithDataComposition(playerItemPrefab, listRoot, comp);
                        playerStatProviders.Add(instance);
                    }
                }

                initializedPlayers = true;
            }
            else {
                foreach (var provider in playerStatProviders) {
                    var statComponent = provider.Data.GetOne<PlayerStatsDataComponent>();
                    updateStatsComponent(statComponent, provider.Data.GetOne<EntityComponent>());
                }
            }

            // Both orders rank by score descending, then regions descending, then throne
            // ascending. Only the non-FeastForCrows order adds supplies descending before throne.
            // Example: two players tied on score 7 and regions 5 are ordered by supplies, 3 before
            // 2, in the normal mode. In FeastForCrows mode they are ordered by throne, 1 before 2.
            if (matchData.Match.FeastForCrows) {
                playerStatProviders = playerStatProviders
                    .OrderByDescending(p => p.Data.GetOne<PlayerStatsDataComponent>().Score)
                    .ThenByDescending(p => p.Data.GetOne<PlayerStatsDataComponent>().Regions)
                    .ThenBy(p => p.Data.GetOne<PlayerStatsDataComponent>().Throne)
                    .ToList();
            } else {
                playerStatProviders = playerStatProviders
                    .OrderByDescending(p => p.Data.GetOne<PlayerStatsDataComponent>().Score)
                    .ThenByDescending(p => p.Data.GetOne<PlayerStatsDataComponent>().Regions)
                    .ThenByDescending(p => p.Data.GetOne<PlayerStatsDataComponent>().Supplies)
                    .ThenBy(p => p.Data.GetOne<PlayerStatsDataComponent>().Throne)
                    .ToList();
            }

            updatePlayerPlacement();
        }

        private void updatePlayerPlacement() {
            for (int i = 0; i < playerStatProviders.Count; i++) {
                var provider = playerStatProviders[i];
                var statComponent = provider.Data.GetOne<PlayerStatsDataComponent>();
                // UpdatePlace receives the zero-based rank, and the sibling index is taken from
                // Place as UpdatePlace stores it.
                statComponent.UpdatePlace(i);
                provider.transform.SetSiblingIndex(statComponent.Place);
            }
        }

        private void updateStatsComponent(PlayerStatsDataComponent statsDataComponent, EntityComponent player) {
            var score = getPlayerScore(player);
            var regions = getPlayerRegions(player);
            var supplies = getPlayerSupplies(player);
            var throne = getPlayerThrone(player);
            statsDataComponent.UpdateWith(score, regions, supplies, throne);
        }

        private PlayerStatsDataComponent constructStatsComponent(EntityComponent player) {
            var playerName = getPlayerName(player);
            var regions = getPlayerRegions(player);
            var score = getPlayerScore(player);
            var supplies = getPlayerSupplies(player);
            var throne = getPlayerThrone(player);
            return new PlayerStatsDataComponent(playerName, score,  regions, supplies, throne);
        }

        private int getPlayerRegions(EntityComponent entityComponent) {
            // A missing value counts as 0. The same fallback is used for score and supply.
            return entityComponent.GetAttribute(IronAttributes.TotalLandAreaControlled).Value ?? 0;
        }

        private string getPlayerName(EntityComponent entityComponent) {
            return entityComponent.GetAttribute(TCAttributes.Name).Value;
        }

        private int getPlayerScore(EntityComponent entityComponent) {
            return entityComponent.GetAttribute(IronAttributes.Score).Value ?? 0;
        }

        private int getPlayerSupplies(EntityComponent entityComponent) {
            return entityComponent.GetAttribute(IronAttributes.Supply).Value ?? 0;
        }

        private int getPlayerThrone(EntityComponent entityComponent) {
            // The + applies to a nullable int, so a null spot stays null and ?? turns it into 0,
            // while a real spot shifts up by one (spot 0 gives 1). In the ascending throne
            // tiebreak, a player with no spot (0) therefore sorts ahead of spot 0 (1).
            return entityComponent.GetAttribute(IronAttributes.IronThroneSpot).Value + 1 ?? 0;
        }
    }
}
