/*
 * On enable, gives this object's SubscriptionProvider a composition holding a clone of the
 * archetype entity for the serialized ID. An ID with no entity leaves the provider's data
 * untouched.
 */
using Canis.utils.ids;
using solnerex.core;
using solnerex.core.data.composition;
using UnityEngine;

namespace iron.data {
    public class SetEntityComponentDataByArchetypeId : MonoBehaviour {

        [SerializeField]
        private int archetypeId;

        private void OnEnable() {
            var archetypeProvider = Finder.FindOrThrow<IronArchetypeProvider>();
            var archetypeEntity = archetypeProvider[new ArchetypeID(archetypeId)];

            if(archetypeEntity != null) {
                var subscriptionProvider = GetComponent<SubscriptionProvider>();
                subscriptionProvider.Data = new DataComposition(archetypeEntity.Clone());
            }
        }
    }
}
