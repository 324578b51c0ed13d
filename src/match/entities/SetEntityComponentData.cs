using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Canis.utils.ids;

namespace iron.match.entities
{
    // Sets the DataComposition on its SubscriptionProvider to the EntityComponent searched for in the current match using its id
    [RequireComponent(typeof(SubscriptionProvider))]
    public class SetEntityComponentData : MonoBehaviour
    {
        [SerializeField] string id;

        /// <summary>
        /// Polls once per frame until the match is initialized, then looks up the entity by the id
        /// string from the inspector.
        /// </summary>
        private System.Collections.IEnumerator Start()
        {
            var ironMatch = solnerex.core.Finder.FindOrThrow<IronBaseMatch>();

            while (!ironMatch.Initialized())
            {
                yield return null;
            }

            EntityID eid = new EntityID(id);
            var entity = ironMatch.MatchData.AnimationEntities[eid];

            GetComponent<SubscriptionProvider>().Data = entity;
        }
    }
}
