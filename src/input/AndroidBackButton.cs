/*
 * Holds a UnityEvent that can be wired up in the Inspector under onBackButtonPressed.
 */
using UnityEngine;
using UnityEngine.Events;

namespace iron.input
{
    public class AndroidBackButton : MonoBehaviour
    {
        [SerializeField] private UnityEvent onBackButtonPressed;
    }
}
