/*
 * Open sets the animator's On bool to true; nothing in this class sets it back to false.
 */
using UnityEngine;

namespace iron.match.renderers.player
{
    public class DeckInspection : MonoBehaviour
    {
        [SerializeField]
        private Animator animator;
        
        public void Open()
        {
            animator.SetBool(On, true);
        }
        
        private static readonly int On = Animator.StringToHash("On");
    }
}
