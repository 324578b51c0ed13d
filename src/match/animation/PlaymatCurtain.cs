/*
 * Drops or lifts a curtain by setting the animator's On bool. With dropOnEnable set, the curtain
 * drops again each time the object is enabled.
 */
using UnityEngine;

namespace iron.match.animation
{
    public class PlaymatCurtain : MonoBehaviour
    {
        [SerializeField] private bool dropOnEnable;
        [SerializeField] private Animator anim;

        private int CURTAIN_ON_HASH = Animator.StringToHash ("On");

        private void OnEnable()
        {
            // This runs on every enable, not only the first.
            if (dropOnEnable) DropCurtain();
        }

        public void DropCurtain()
        {
            anim.SetBool(CURTAIN_ON_HASH, true);
        }

        public void LiftCurtain()
        {
            anim.SetBool(CURTAIN_ON_HASH, false);
        }
    }
}
