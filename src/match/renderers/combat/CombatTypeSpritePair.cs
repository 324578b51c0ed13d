/*
 * Inspector-editable pairing of a combat breakdown type with its sprite, plus a lookup over an
 * array of such pairs.
 */
using System;
using UnityEngine;

namespace iron.match.renderers.combat
{
[Serializable]
public class CombatTypeSpritePair
{
    public CombatBreakdownType Type = CombatBreakdownType.Region;
    public Sprite TypeSprite;

    public static Sprite GetTypeSprite(CombatTypeSpritePair[] typeSprites, CombatBreakdownType type)
    {
        // Linear search that returns the first matching pair's sprite, or null when no pair has
        // the type.
        foreach (var typePair in typeSprites)
        {
            if (typePair.Type == type)
            {
                return typePair.TypeSprite;
            }
        }

        return null;
    }
}
}
