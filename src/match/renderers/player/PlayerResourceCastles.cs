/*
 * Counts the player's score with the animated resource display, taking both value and version from
 * the Score attribute.
 */
using Canis.attributes;
using solnerex.core.data.composition;
using IronCanis.data.attributes;

namespace iron.match.renderers.player
{
    public class PlayerResourceCastles : PlayerResourceVFXRenderer
    {       
        protected override void modelChanged()
        {
            scoreAttribute = model.GetAttribute(IronAttributes.Score);
        }

        protected override int GetNewValue()
        {
            // A missing attribute or a null score shows as 0.
            return scoreAttribute?.Value ?? 0;
        }

        protected override ulong version => scoreAttribute.Version;
    }
}
