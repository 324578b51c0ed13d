/*
 * Holds one house choice text for a vassal selection, set in the constructor. It derives from
 * DataComponent rather than VersionedDataComponent and never calls markDirty.
 */
using solnerex.core.data.composition;
using Canis.utils.localization;

namespace iron.match.components
{
    public class VassalSelectDataComponent : DataComponent
    {
        public LocalizableText HouseChoice { get; private set; }
        
        public VassalSelectDataComponent(LocalizableText choice)
        {
            HouseChoice = choice;
        }
    }
}
