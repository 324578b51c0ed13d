/*
 * Says whether a gesture is placed in world space (0) or screen space.
 */
using UnityEngine;

namespace iron.match.selection.hinting
{
    public enum GestureSpace
    {
        World = 0,
        Screen,
    }
}
