/*
 * Activates toggleObject only while at least one direct child of the model has an IronType
 * attribute equal to the configured required type.
 */
using solnerex.core.match;
using IronCanis.data;
using IronCanis.data.attributes;
using UnityEngine;

namespace iron.match.renderers.entity
{
    public class EntityHasChildTypeRenderer : VersionedSubscriber<EntityComponent>
    {
        [SerializeField] 
        private IronTypes requiredType = IronTypes.Player;
        [SerializeField]
        private GameObject toggleObject = null;
        
        protected override void dirtyUpdate()
        {
            bool found = false;

            foreach (var child in model.Children)
            {
                var attribute = child.GetAttribute<IronTypes?>(IronAttributes.IronType);
                // A child whose IronType value is null never counts as a match; the scan stops at
                // the first match.
                if (attribute.Value != null && attribute.Value == requiredType)
                {
                    found = true;
                    break;
                }
            }
            
            toggleObject.SetActive(found);
        }
    }
}
