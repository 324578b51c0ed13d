/*
 * Builds and indexes the entity tree of a match from a serialized playmat, as an Entities subclass
 * that IronMatchData creates twice: once for animation and once for selection. Each created entity
 * gets a composition holding name data. As entities are introduced, the names Map, WildlingDeck
 * and SelectionAttrsEnt are captured as properties, children of the map get area data, and playmat
 * children whose name contains Player are indexed by owning account. The player lookups search
 * that index, and GetEntityTransform maps an entity to a scene transform according to its
 * IronType.
 */
using System;
using System.Collections.Generic;
using Canis;
using Canis.attributes;
using Canis.entities;
using Canis.localization;
using Canis.messages;
using Canis.utils.ids;
using solnerex.core;
using solnerex.core.match;
using solnerex.core.match.sequence.commands;
using iron.asmodee.analytics;
using iron.data;
using iron.match.commands;
using IronCanis.archetypes.cardArchs.Vassals;
using IronCanis.archetypes;
using iron.match.components;
using iron.match.entities;
using iron.match.renderers.player;
using IronCanis.data.attributes;
using IronCanis.data;
using iron.match.renderers;
using log4net.Core;
using UnityEngine;
using solnerex.core.data;
using solnerex.core.data.composition;
using solnerex.core.match.data;
using gamelib.match;
using gamelib.match.data;
using gamelib.units;
using gamelib.units.colors;
using gamelib.unity.match.entities;

namespace iron.match
{
    public class IronEntities : Entities
    {
        /// <summary>
        /// Archetype ids of the vassal cards. VassalDeck resolves them through the archetype
        /// provider.
        /// </summary>
        private static List<ArchetypeID> vassalDeckArchIds = new List<ArchetypeID>()
        {
            Varys.archID,
            JaqenHghar.archID,
            SyrioForel.archID,
            JanosSlynt.archID,
            JonConnington.archID,
            BericDondarrion.archID,
            Bronn.archID
        };
        
        /// <summary>
        /// Filled only in introduce and keyed by owning account. A later player entity for the same
        /// account replaces the earlier one.
        /// </summary>
        private readonly Dictionary<AccountID, EntityComponent> playerEntities;
        
        public IronEntities(AccountID[] playerAccounts, SerializedEntity playmat)
        {
            playerEntities = new Dictionary<AccountID, EntityComponent>();
            // playerEntities is created first, so it is ready for any introduce call made during
            // initialize.
            initialize(playmat);
        }

        private List<EntityComponent> vassalDeck;
        /// <summary>
        /// Built on first access and cached, so later calls return the same list.
        /// </summary>
        public List<EntityComponent> VassalDeck
        {
            get
            {
                if (vassalDeck == null)
                {
                    var provider = Finder.FindOrThrow<IronArchetypeProvider>();
                    vassalDeck = provider[vassalDeckArchIds];
                }
                return vassalDeck;
            }
        }
        public EntityComponent Map { get; private set; }

        public EntityComponent WildlingDeck { get; private set; }

        public EntityComponent SelectionFilter { get; private set; }

        protected override EntityComponent createEntity(EntityID id, AccountID owningPlayerID, EntityComponent parent)
        {
            // Each entity gets fresh mutable attributes and name data bound to its own Name
            // attribute.
            var component = new EntityComponent(id, owningPlayerID, new MutableAttributes());
            new DataComposition(component, 
                new NameData(component.GetAttribute(TCAttributes.Name)));

            return component;
        }

        protected override void add(EntityComponent entity)
        {
        }

        protected override void introduce(EntityComponent entity, ReadOnlyAttributes attributes)
        {
            // The playmat gets its scenario data component before its attributes are introduced.
            if (entity == Playmat)
            {
                entity.Add(new ScenarioDataComponent(entity));
            }
            
            // Attributes are applied before the name switch, so captured entities already carry
            // their data.
            entity.Introduce(entity.EntityName, attributes);
            switch (entity.EntityName)
            {
                case "Map":
                    Map = entity;
                    return;
                case "WildlingDeck":
                    WildlingDeck = entity;
                    return;
                case "SelectionAttrsEnt":
                    SelectionFilter = entity;
                    return;
                default:
                    // A child counts as an area only if the Map entity was introduced before it.
                    if (entity.Parent == Map)
                    {
                        entity.Composition.Add(new AreaData(entity));
                        return;
                    }
                    break;
            }

            // Map, WildlingDeck, the selection entity and areas return early, so only the
            // remaining entities reach this check.
            if (entity.Parent == Playmat && entity.EntityName.Contains("Player"))
                playerEntities[entity.OwningPlayerID] = entity;
        }

        /// <summary>
        /// Linear scan by Name attribute. The first match wins, and the result is null when none
        /// matches.
        /// </summary>
        public EntityComponent GetPlayerByName(string playerName)
        {
            foreach (var entity in playerEntities)
            {
                if ((string)entity.Value.GetAttribute(TCAttributes.Name).Value == playerName)
                    return entity.Value;
            }

            return null;
        }

        public EntityComponent GetPlayerByAccount(AccountID accountID)
        {
            // A null account returns null instead of reaching TryGetValue, which throws on a null
            // key.
            if (accountID == null)
                return null;

            playerEntities.TryGetValue(accountID, out var entity);
            return entity;
        }
        
        public EntityComponent GetPlayerByEntityID(EntityID entityID)
        {
            foreach (var entity in playerEntities)
            {
                if (entity.Value.EntityID == entityID)
                    return entity.Value;
            }
            return null;
        }

        public EntityComponent GetPlayerByHouse(FamilyHouses house)
        {
            foreach (var entity in playerEntities)
            {
                // House is nullable, so a player without a house never matches.
                var entHouse = entity.Value.GetAttribute<FamilyHouses?>(IronAttributes.House).Value;
                if (entHouse == house)
                    return entity.Value;
            }
            return null;
        }

        /// <summary>
        /// Returns the dictionary's live value view, which reflects later introductions.
        /// </summary>
        public Dictionary<AccountID, EntityComponent>.ValueCollection AllPlayers()
        {
            return playerEntities.Values;
        }
        
        public EntityComponent GetEntityByName(string entityName)
        {
            // Only these three names resolve. Any other name, including SelectionAttrsEnt, logs an
            // error and returns null.
            switch (entityName) {
                case "Map":
                    return this.Map;
                case "Playmat":
                    return this.Playmat;
                case "WildlingDeck":
                    return this.WildlingDeck;
                default:
                    Debug.LogError("GetEntityByName: " + entityName + " is not handled in the switch statement.");
                    return null;
            }
        }

        /// <summary>
        /// Control and barracks areas use their own node index, resting areas use their parent's
        /// index, and unit types use the unit transform lookup. Any other type, including a missing
        /// IronType, goes through the player list. The result is null when no index is present.
        /// </summary>
        public Transform GetEntityTransform(EntityID entity)
        {
            Transform trans = null;
            EntityComponent entityRef = this.All[entity];
            if (entityRef != null)
            {
                IronTypes? type = entityRef.GetAttribute<IronTypes?>(IronAttributes.IronType).Value;
                AreaEntities areaEntities = Finder.FindOrThrow<AreaEntities>();
                switch (type)
                {
                    case IronTypes.ControlArea:
                    case IronTypes.BarracksArea:
                        var index = entityRef.GetAttribute<IronNodeIndex?>(IronAttributes.Index).Value;
                        if (index != null)
                        {
                            trans = areaEntities.GetAreaTransform((IronNodeIndex)index);
                        }
                        break;
                    case IronTypes.Miniatures:
                    case IronTypes.Knight:
                    case IronTypes.TokenKnight:
                    case IronTypes.Lord:
                    case IronTypes.ArmyUnit:
                    case IronTypes.MusterToken:
                    case IronTypes.SSUnit:
                        trans = areaEntities.GetUnitTransform(entityRef);
                        break;
                    case IronTypes.RestingArea:
                        var parentIndex = entityRef.Parent?.GetAttribute<IronNodeIndex?>(IronAttributes.Index).Value;
                        if (parentIndex != null)
                        {
                            trans = areaEntities.GetAreaTransform((IronNodeIndex)parentIndex);
                        }
                        break;
                    default:
                        PlayerList playerList = Finder.FindOrThrow<PlayerList>();
                        trans = playerList.GetPlayerTransform(entityRef);
                        break;
                }
            }
            return trans;
        }
    }
}
