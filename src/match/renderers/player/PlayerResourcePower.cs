/*
 * Counts the entities in the player's "PowerPool" child with the animated resource display.
 */
using Canis.attributes;
using solnerex.core;
using solnerex.core.data.composition;
using solnerex.core.match;
using IronCanis.data.attributes;

namespace iron.match.renderers.player
{
    public class PlayerResourcePower : PlayerResourceVFXRenderer
    {
        private EntityComponent powerChildEntity;
        
        protected override void modelChanged()
        {
            scoreAttribute = model.GetAttribute(IronAttributes.Score);
            foreach (var child in model.Children)
            {
                if (child.EntityName == "PowerPool")
                {
                    powerChildEntity = child;
                    break;
                }
            }
        }

        protected override int GetNewValue()
        {
            // Shows zero while no pool child has been found.
            return powerChildEntity?.Children.Count ?? 0;
        }

        /// <summary>
        /// Adding the score version means a score change also triggers a refresh of the power
        /// count.
        /// </summary>
        protected override ulong version => powerChildEntity.Children.Version + scoreAttribute.Version;
    }
}
