/*
 * Builds a map from archetype ID to a new entity for every archetype IronArchetypes lists. Lookups
 * work by one ID, by a list of IDs, or by the first entity whose attribute equals a value. The map
 * is rebuilt on each enable, in edit mode too, after attribute definitions are initialized, and it
 * is null before the first enable.
 */
using System.Collections.Generic;
using Canis.archetypes;
using Canis.attributes;
using Canis.utils.ids;
using solnerex.core.data.composition;
using solnerex.core.match;
using IronCanis.archetypes;
using IronCanis.data.attributes;
using UnityEngine;

namespace iron.data {
    [ExecuteAlways()]
    public class IronArchetypeProvider : MonoBehaviour {
        private Dictionary<ArchetypeID, EntityComponent> entityMap;

        /// <summary>
        /// A missing ID returns null instead of throwing.
        /// </summary>
        public EntityComponent this[ArchetypeID id] {
            get {
                if(!entityMap.ContainsKey(id)) {
                    return null;
                }

                return entityMap[id];
            }
        }

        public List<EntityComponent> this[List<ArchetypeID> ids] {
            get {
                // Keeps the input order and count, with a null entry for each missing ID.
                var entities = new List<EntityComponent>(ids.Count);

                foreach(var id in ids) {
                    entities.Add(this[id]);
                }

                return entities;
            }
        }

        private void OnEnable() {
            AttributeDefinitions.Initialize(IronAttributes.Definitions);
            ingestArchetypes();
        }

        // The entity map is used to translate from archetype to entity-component.
        private void ingestArchetypes() {
            entityMap = new Dictionary<ArchetypeID, EntityComponent>();

            foreach(var archetype in IronArchetypes.Instance.AllArchetypes()) {
                var archetypeID = archetype.ArchetypeID;
                var attributes = new MutableAttributes(archetype, 8);
                var entity = new EntityComponent(new EntityID(archetypeID.ToString()), null, attributes);

                // Assigning by indexer means a repeated archetype ID keeps the last entity, where
                // Add would throw.
                entityMap[archetypeID] = entity;
            }
        }

        public EntityComponent FindByAttributeValue<T>(AttributeDefinition<T> attribute, T value) {
            // Returns the first match in dictionary order, which is unspecified, so with several
            // matches the one returned is not fixed.
            foreach(KeyValuePair<ArchetypeID, EntityComponent> item in entityMap) {
                var attr = item.Value.GetAttribute<T>(attribute);

                if(attr.Value.Equals(value)) {
                    return item.Value;
                }
            }

            return null;
        }
    }
}
