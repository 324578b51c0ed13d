/*
 * Sets the animator's number-increase bool when asked; nothing here clears it again.
 */
using UnityEngine;

namespace iron.match.renderers.wildling
{
  public class WildlingNumberIncrease : MonoBehaviour
  {
    private static readonly int NumberIncrease = Animator.StringToHash("NumberIncrease");
    
    [SerializeField] private Animator animator;

    public void ShowIncrease()
    {
      this.animator.SetBool(NumberIncrease, true);
    }
  }
}
