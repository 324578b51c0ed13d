/*
 * Holds the type, description and strength text for one row of a combat breakdown, and the row can
 * be rewritten in place.
 */
using solnerex.core.data.composition;

namespace iron.match.renderers.combat
{
    public class CombatBreakdownRowDataComponent : VersionedDataComponent
    {
        public CombatBreakdownType type { get; private set; }
        public string typeDescription { get; private set; }
        public string strength { get; private set; }
        
        public int buff { get; private set; }
        
        public CombatBreakdownRowDataComponent(CombatBreakdownType pType, string pDescription, string pStrength)
        {
            type = pType;
            typeDescription = pDescription;
            strength = pStrength;
        }

        /// <summary>
        /// Unlike the constructor, Refresh calls markDirty after replacing all three values, so a
        /// reused row flags its change.
        /// </summary>
        public void Refresh(CombatBreakdownType pType, string pDescription, string pStrength)
        {
            type = pType;
            typeDescription = pDescription;
            strength = pStrength;
            markDirty();
        }
    }
}
