/*
 * Named effect anchor. At Start, it registers itself with EffectLookup under its name, but only if
 * it has a name and an anchor or animator. TryPlayAnim sets the cached trigger hash as a bool on
 * the animator. Awake disables the component when isValidAnchor, which subclasses override,
 * returns false.
 */
using UnityEngine;

namespace iron.match.entities
{
    public class IronFXAnchor : MonoBehaviour
    {
        [SerializeField] private Transform anchor;
        [SerializeField] private Animator anim;
        [SerializeField] private string animTrigger;
        
        private int triggerHash;
        
        public Transform Anchor
        {
            get { return anchor; }
        }
        
        [SerializeField ]private string name;

        private void Awake()
        {
            // Unity calls Start only on enabled components, so an anchor that fails this check
            // never registers itself.
            enabled = isValidAnchor();
        }

        private void Start()
        {
            if(!string.IsNullOrEmpty(name))
            {
                if(anchor != null || anim != null)
                {
                    solnerex.core.Finder.FindOrThrow<EffectLookup>().RegisterEffectAnchor( name, this );
                }
            }
            
            if (anim)
            {
                // The hash is cached only when an animator exists, and TryPlayAnim checks the same
                // condition before using it.
                triggerHash = Animator.StringToHash(animTrigger);
            }
        }

        public void TryPlayAnim()
        {
            if (anim)
            {
                anim.SetBool(triggerHash,true);
            }
        }
       
        protected virtual bool isValidAnchor()
        {
            return true;
        }
    }
}
