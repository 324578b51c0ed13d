/*
 * Pairs an icon type with a sprite; a serialized array of these acts as a lookup table that is
 * searched in order.
 */
using System;
using UnityEngine;

namespace iron.match.renderers.combat
{
    [Serializable]
    public class CasualtyIconPair
    {
        public IconType IconType;
        public Sprite IconSprite;

        /// <summary>
        /// Used to return the sprite based on icon type
        /// </summary>
        public static Sprite GetIconSprite(CasualtyIconPair[] iconSprites, IconType iconType)
        {

            foreach(CasualtyIconPair iconSprite in iconSprites)
            {
                // The first matching pair wins; when nothing matches the result is null.
                if (iconSprite.IconType == iconType)
                    return iconSprite.IconSprite;
            }
            return null;
        }
    }
}
