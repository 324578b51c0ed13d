/*
 * Activates toggleObject only while the model has a direct child whose EntityName equals the
 * configured name, and deactivates it otherwise.
 */
using solnerex.core.match;
using UnityEngine;

namespace iron.match.renderers.entity
{    
    public class EntityHasChildRenderer : VersionedSubscriber<EntityComponent>
    {
        [SerializeField] 
        [iron.attributes.EntityName]
        private string childEntityName = null;
        [SerializeField]
        private GameObject toggleObject = null;
        
        protected override void dirtyUpdate()
        {
            bool found = false;

            // Only direct children are scanned, and the loop stops at the first match.
            foreach (var child in model.Children)
            {
                if (child.EntityName == childEntityName)
                {
                    found = true;
                    break;
                }
            }
            
            toggleObject.SetActive(found);
        }
    }
}
