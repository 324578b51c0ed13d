/*
 * Splits audio into two categories: Music (0) and SFX.
 */
using UnityEngine;

namespace iron.ui
{
    public enum AudioCategory
    {
        Music = 0,
        SFX
    }
}
