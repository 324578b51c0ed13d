/*
 * Displays how many children a named child entity has. modelChanged caches the first direct child
 * whose EntityName matches the configured name. version follows that child's Children collection,
 * and dirtyUpdate writes its count.
 */
using solnerex.core.match;
using TMPro;
using UnityEngine;

namespace iron.match.renderers.entity
{
    public class EntityChildCountRenderer : VersionedSubscriber<EntityComponent>
    {
        [SerializeField] 
        [iron.attributes.EntityName]
        private string childEntityName = null;
        [SerializeField] 
        private TMP_Text tmpText = null;

        private EntityComponent childEntity;
        
        
        protected override void modelChanged()
        {
            // Caches the first child with the configured name; if none matches, childEntity is
            // cleared and later reads treat it as absent.
            childEntity = null;
            foreach (var child in model.Children)
            {
                if (child.EntityName == childEntityName)
                {
                    childEntity = child;
                    return;
                }
            }
        }
        
        protected override void dirtyUpdate()
        {
            // With no cached child the label is blank rather than "0".
            tmpText.text = childEntity != null ? childEntity.Children.Count.ToString() : string.Empty;
        }

        /// <summary>
        /// With no cached child the reported version is fixed at 0.
        /// </summary>
        protected override ulong version => childEntity != null ? childEntity.Children.Version : 0UL;
    }
}
