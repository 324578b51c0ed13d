/*
 * Screen anchor positions; Default is 0, and the rest take 1 onward in declaration order.
 */
using TMPro;
using UnityEngine;

namespace iron.client.prompt.commands
{
    public enum AnchorPositions
    {
        Default = 0,
        LowerLeft,
        Lower,
        LowerRight,
        TopLeft,
        Top,
        TopRight,
        Right
    }
}
