/*
 * Once the match is initialized, binds this object's SubscriptionProvider to the animation entity
 * named by entityName. If no entity has that name, the provider is left unchanged.
 */
using UnityEngine;
using SolnerexCommands.match.animData;
using solnerex.core.match;
using iron.attributes;

namespace iron.match.entities
{
    public class BasicEntity : BaseEntity
    {
        [SerializeField, EntityName]
        string entityName;
        protected override void init(IronMatchData matchData)
        {
            var entityComponent = matchData.AnimationEntities.GetEntityByName(entityName);

            if(entityComponent != null)
            {
                GetComponent<SubscriptionProvider>().Data = entityComponent;
            }
        }
    }
}
