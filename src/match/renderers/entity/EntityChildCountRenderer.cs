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
            // Caches the first child with the configured name; if none matches, childEntity stays
            // unchanged and later reads depend on it being set.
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
            tmpText.text = childEntity.Children.Count.ToString();
        }

        /// <summary>
        /// Redraws when the child's own child list changes, not the model's.
        /// </summary>
        protected override ulong version => childEntity.Children.Version;
    }
}
