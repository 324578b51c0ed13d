using System;
using System.Collections.Generic;
using UnityEngine;

namespace iron.match.entities
{
    /// <summary>
    /// An alternative to the IronFXAnchor with a more streamlined inspector UI.
    /// Combines multiple fx anchors in a single component, curated in the inspector on one component,
    /// instead of needing to add multiple components. Used on both the area and port entities.
    /// </summary>
    public class IronFXAnchorMulti : MonoBehaviour
    {
        [SerializeField] private FXAnchorInfo[] fxAnchors;
        [SerializeField] private FXAnimatorInfo[] fxAnimators;
        private readonly Dictionary<string, FXAnchorInfo> fxAnchorLocations = new Dictionary<string, FXAnchorInfo>();
        private readonly Dictionary<string, FXAnimatorInfo> fxAnimatorLocations = new Dictionary<string, FXAnimatorInfo>();

        //We only use a subset of available animator variables
        [Serializable]
        private struct AnimatorTrigger
        {
            public string triggerName;
            public Animator fxAnimator;
        }
        
        [Serializable]
        private struct FXAnchorInfo
        {
            public string fxName;
            public Transform fxAnchor;
        }

        [Serializable]
        private struct FXAnimatorInfo
        {
            public string fxName;
            public AnimatorTrigger[] fxAnimators;
        }

        #region PublicMethods
        
        /// <summary>
        /// Fetches the preconfigured transform associated to an FX name key
        /// </summary>
        /// <param name="fxName"></param>
        /// <returns></returns>
        public Transform GetFXLocation(string fxName)
        {
            // Returns null for an unknown name or for an entry whose transform is unset.
            if (fxAnchorLocations.TryGetValue(fxName, out var area) && area.fxAnchor != null)
            {
                return area.fxAnchor;
            }

            return null;
        }

        /// <summary>
        /// Plays the fx by finding the preconfigured animator trigger with a specified name string.
        /// </summary>
        /// <param name="fxName"></param>
        public void TryPlayFX(string fxName)
        {
            // An unknown name does nothing. Entries with an empty trigger or no animator are
            // skipped.
            if (fxAnimatorLocations.TryGetValue(fxName, out var port))
            {
                if(port.fxAnimators != null)
                {
                    foreach( AnimatorTrigger fx in port.fxAnimators )
                    {
                        if (!string.IsNullOrEmpty(fx.triggerName) && fx.fxAnimator != null)
                        {
                            fx.fxAnimator.SetTrigger(fx.triggerName);
                        }
                    }
                }
            }
        }
        #endregion

        #region PrivateMethods

        /// <summary>
        /// Names are keys: when two entries share a name, the later one wins. A null name would
        /// throw here.
        /// </summary>
        private void Awake()
        {
            foreach ( FXAnimatorInfo t in fxAnimators)
            {
                fxAnimatorLocations[t.fxName] = t;
            }

            foreach (FXAnchorInfo fxAnchor in fxAnchors)
            {
                fxAnchorLocations[fxAnchor.fxName] = fxAnchor;
            }
        }

        #endregion
    }
}
