/*
 * Lists every player except the one on the local panel in renderer slots, ordered by
 * IronThroneSpot. Start waits for the match data, builds one PlayerData per non-local player and
 * hides unused slots. Update first swaps list entries when localPlayerProvider is pointed at
 * another player. When the summed versions change, it sorts the list and rebinds each slot and its
 * click handler, which opens deck inspection for that slot's entity.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Canis.attributes;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.data.composition;
using solnerex.core.match;
using IronCanis.data.attributes;
using IronCanis.match;
using UnityEngine;
using UnityEngine.UI;
using Object = System.Object;

namespace iron.match.renderers.player
{
    public class PlayerList : MonoBehaviour
    {
        [SerializeField] private SubscriptionProvider deckInspectionProvider;
        [SerializeField] private SubscriptionProvider localPlayerProvider;
        [SerializeField] private Animator deckInspectionAnim;
        [SerializeField] private SubscriptionProvider[] playerRenderers;
        
        private EntityComponent localPlayerComponent;
        private IronBaseMatch ironMatch;
        private List<PlayerData> playerListData;

        /// <summary>
        /// Version sum from getAllVersions at the last rebind.
        /// </summary>
        private ulong cachedVersion;

        /// <summary>
        /// Pairs an entity with its score attribute. Ordering compares IronThroneSpot values in
        /// ascending order, treating a missing spot as 0.
        /// </summary>
        private class PlayerData : IComparable<PlayerData>
        {
            public EntityComponent Entity;
            public readonly ReadOnlyAttribute<int?> Score;

            public PlayerData(EntityComponent entity)
            {
                Entity = entity;
                Score = entity.GetAttribute(IronAttributes.Score);
            }

            public int CompareTo(PlayerData other)
            {
                return (((Entity.GetAttribute(IronAttributes.IronThroneSpot)).Value) ?? 0) -
                       ((other.Entity.GetAttribute(IronAttributes.IronThroneSpot)).Value ?? 0);
            }
        }
        
        private IEnumerator Start()
        {
            playerListData = new List<PlayerData>();
            if (Finder.TryFind(out ironMatch))
            {
                // Polls once per frame until the match data reports that it is initialized.
                while (!ironMatch.MatchData.Initialized)
                {
                    yield return null;
                }
                
                var local = ironMatch.GetLocalPlayerEntity();
                foreach (var entity in ironMatch.MatchData.AnimationEntities.AllPlayers())
                {
                    // remove viewer
                    if (entity != local)
                    {
                        playerListData.Add(new PlayerData(entity));
                    }
                }

                // Slots beyond the player count get no data, so they are hidden: with 3 other
                // players and 5 slots, slots 3 and 4 go inactive. Each list entry needs a slot at
                // the same index.
                for (int i = playerListData.Count; i < playerRenderers.Length; i++)
                {
                    playerRenderers[i].gameObject.SetActive(false);
                }
            }
        }

        private void Update()
        {
            ulong tot = getAllVersions();
            // Example: if the local panel switches from the local entity L to player X, X's entry
            // is replaced with L. A later switch from X to Y sets the entry holding L back to X
            // and Y's entry to L, so the list always holds everyone but the shown player.
            if (ReferenceEquals(localPlayerComponent, localPlayerProvider.Data.GetOne<EntityComponent>()) == false)
            {
                var cachedLocalPlayerComponent = localPlayerComponent;
                localPlayerComponent = localPlayerProvider.Data.GetOne<EntityComponent>();
                for (var i = 0; i < playerListData.Count; i++)
                {
                    var entityData = playerListData[i];
                    if (entityData.Entity == ironMatch.GetLocalPlayerEntity())
                    {
                        updatePlayerData(i, cachedLocalPlayerComponent);
                    }
                    else if (entityData.Entity == localPlayerComponent)
                    {
                        updatePlayerData(i, ironMatch.GetLocalPlayerEntity());
                    }
                }
            }
            // The summed score and throne spot versions serve as a change key, so the list is sorted
            // and rebound only when a score, a throne spot or the local entity changes.
            if (cachedVersion != tot)
            {
                cachedVersion = tot;
                // Sorting before rebinding makes slot i show the entry at rank i.
                playerListData.Sort();
                // resort if the score has changed
                for (var i = 0; i < playerListData.Count; i++)
                {
                    // A fresh local in each iteration gives each listener its own entity.
                    EntityComponent data = playerListData[i].Entity;
                    playerRenderers[i].Data = data;
                    var button = playerRenderers[i].gameObject.GetComponent<Button>();
                    // Old listeners are removed so a click opens only the current entity's
                    // inspection.
                    button.onClick.RemoveAllListeners();
                    button.onClick.AddListener(() => openDeckInspection(data));
                }
            }
        }

        /// <summary>
        /// Returns the transform of the panel showing the entity: the local panel is checked first,
        /// then the list slots, and null is returned when no panel shows it.
        /// </summary>
        public Transform GetPlayerTransform(EntityComponent entityComponent)
        {
            if (localPlayerProvider.Data.GetOne<EntityComponent>() == entityComponent)
            {
                return localPlayerProvider.transform;
            }
            
            foreach (var playerRenderer in playerRenderers)
            {
                if (playerRenderer.Data != null && playerRenderer.Data.GetOne<EntityComponent>() == entityComponent)
                {
                    return playerRenderer.transform;
                }
            }
            return null;
        }
        
        private void updatePlayerData(int index, EntityComponent entityComponent)
        {
            playerListData[index].Entity = entityComponent;
            playerRenderers[index].Data = entityComponent;
            var button = playerRenderers[index].gameObject.GetComponent<Button>();
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() => openDeckInspection(entityComponent));
        }
        
        private void openDeckInspection(DataComposition data)
        {
            // Data is assigned before activation, so components that read it while being enabled
            // see the new entity.
            deckInspectionProvider.Data = data;
            deckInspectionProvider.gameObject.SetActive(true);
        }

        private ulong getAllVersions()
        {
            ulong tot = 0;
            // Returns 0 while no list exists.
            if (playerListData != null)
            {
                foreach (var data in playerListData)
                {
                    tot += data.Score.Version;
                    tot += data.Entity.GetAttribute(IronAttributes.IronThroneSpot).Version;
                }
                // The local panel's entity version is included, so a change there also triggers a
                // re-sort and rebind.
                tot += localPlayerProvider.Data.GetOne<EntityComponent>().Version;
            }
            return tot;
        }
    }
}
