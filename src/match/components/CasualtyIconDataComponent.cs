/*
 * Holds the icon type and count for one casualty icon, both set at construction.
 */
using solnerex.core.data.composition;
using iron.match.renderers.combat;

namespace iron.match.components
{
    public class CasualtyIconDataComponent : VersionedDataComponent
    {
        public IconType IconType { get; private set; }
        public int Count { get;  private set; }

        public CasualtyIconDataComponent(IconType iconType, int count = 1)
        {
            // A fresh object holds default values, so with the default count of 1 the count check
            // always marks dirty, and the icon check marks dirty only for a non-default type.
            if (IconType != iconType)
            {
                IconType = iconType;
                markDirty();
            }

            if (Count != count)
            {
                Count = count;
                markDirty();
            }
        }
    }
}
