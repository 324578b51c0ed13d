using System.Collections.Generic;
using Canis.attributes;
using solnerex.core.match;
using IronCanis.data.attributes;
using UnityEngine;

namespace iron.match.renderers.area
{
    /// <summary>
    /// This class is used to conditionally disable objects on a sea area that has been locked.
    /// </summary>
    public class DisableOnLockedArea : VersionedSubscriber<EntityComponent>
    {
        [SerializeField]
        private List<GameObject> disabledObjects;

        /// <summary>
        /// The locked area attribute on this entity component.
        /// </summary>
        private IAttribute<bool?> lockedAreaAttr;
        
        
        /// <summary>
        /// Reads the attribute again on every model change, so version and dirtyUpdate follow the
        /// area now bound.
        /// </summary>
        protected override void modelChanged()
        {
            base.modelChanged();
            // whenever the model changes, get the attribute that marks this area as locked
            if (model != null)
            {
                lockedAreaAttr = model.GetAttribute(IronAttributes.LockedArea);   
            }
        }

        /// <summary>
        /// Only ever turns objects off, so unlocking an area does not bring them back here.
        /// </summary>
        protected override void dirtyUpdate()
        {
            // conditionally disable objects if this area or its parent is locked
            if (lockedAreaAttr.Value == true
                || model.Parent?.GetAttribute(IronAttributes.LockedArea).Value == true)
            {
                for (int i = 0; i < disabledObjects.Count; i++)
                {
                    disabledObjects[i].SetActive(false);
                }
            }
        }
        
        /// <summary>
        /// Only changes to this area's lock attribute trigger an update. A change to the parent's
        /// lock alone does not.
        /// </summary>
        protected override ulong version { get { return lockedAreaAttr?.Version ?? 0; } }
    }
}
