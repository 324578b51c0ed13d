/*
 * An internal enum of completion behaviors: Reset (0), Remove and Deactivate.
 */
using UnityEngine;

namespace iron.match.renderers
{
    enum CompleteBehavior
    {
        Reset = 0,
        Remove,
        Deactivate
    }
}
