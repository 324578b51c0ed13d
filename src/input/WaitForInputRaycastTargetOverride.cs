/*
 * Defines a MonoBehaviour with no members of its own.
 */
using UnityEngine;

namespace iron.input
{
    public class WaitForInputRaycastTargetOverride : MonoBehaviour
    {
    }
}
