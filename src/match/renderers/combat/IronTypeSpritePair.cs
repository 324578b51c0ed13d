/*
 * Inspector-editable pairing of an IronTypes value with a sprite, plus a static lookup over an
 * array of such pairs.
 */
using System;
using solnerex.core.match;
using IronCanis.data;
using IronCanis.data.attributes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace iron.match.renderers.combat
{
[Serializable]
public class IronTypeSpritePair
{
		public IronTypes Type;
		public Sprite TypeSprite;
        
        public static Sprite GetTypeSprite(IronTypeSpritePair[] typeSprites, IronTypes type)
        {
            // Returns the sprite of the first pair whose type matches, so any later duplicates are
            // ignored; returns null when none match.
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
