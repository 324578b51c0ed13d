/*
 * Holds one combat support value, set in the constructor, which doesn't call markDirty.
 */
using solnerex.core.data.composition;

namespace iron.match.components
{
    public class CombatSupportDataComponent : VersionedDataComponent
    {
        public int Value { get; private set; }

        public CombatSupportDataComponent(int pValue)
        {
            Value = pValue;
        }
    }
}
