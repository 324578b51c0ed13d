/*
 * Implemented by objects that can show a hint gesture at a 2D offset and clear it again.
 */
using UnityEngine;

namespace iron.match.selection.hinting
{
    public interface IGesturable
    {
        // ---------------
        // --- Methods ---
        // ---------------

        void DisplayGesture (Vector2 offset);

        void ClearGesture ();
    }
}
