/*
 * Activates the referenced button GameObject when Enable is called.
 */
using UnityEngine;

namespace iron.landing
{
    public class StoreButton : MonoBehaviour
    {
        [SerializeField] private GameObject button;

        public void Enable()
        {
            button.SetActive(true);
        }
    }
}
