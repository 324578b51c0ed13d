/*
 * Passes an expansion option's on/off state to its Animator's "Toggle" bool, using a parameter
 * hash computed once.
 */
using UnityEngine;

namespace iron.match.create
{
    public class MatchExpansionOption : MonoBehaviour
    {
        [SerializeField] private Animator animator = null;

        private static readonly int Toggle = Animator.StringToHash("Toggle");

        public void SetToggle(bool value)
        {
            animator.SetBool(Toggle, value);
        }
    }
}
