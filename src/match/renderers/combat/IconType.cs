/*
 * Combat icon kinds; None is 0 and so is the default value.
 */
using UnityEngine;

namespace iron.match.renderers.combat
{
    public enum IconType
    {
        None = 0,
        Sword,
        Skull,
        Fortification
    }
}
