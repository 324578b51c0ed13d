    /*
     * Lookup helpers over an EntityComponent's children. GetChildByName and GetChildByIronType
     * return the first child in Children order whose name or IronType value matches, or null when
     * none does. GetControllingHouseForArea decides which family house holds a region: its
     * building children first, then the region's own attributes, and finally neutral for a region
     * with a garden.
     */
    using System.Linq;
    using solnerex.core.match;
    using IronCanis.data;
    using IronCanis.data.attributes;

    namespace iron.util
    {
        public static class EntityComponentExtensions
        {
            public static EntityComponent GetChildByName(this EntityComponent entityComponent, string name)
            {
                return entityComponent.Children.FirstOrDefault(delegate(EntityComponent e)
                {
                    return e.EntityName == name;
                });
            }

            public static EntityComponent GetChildByIronType(this EntityComponent entityComponent, IronTypes type)
            {
                return entityComponent.Children.FirstOrDefault(delegate(EntityComponent e)
                {
                    // A child with no IronType value compares unequal to every type, so it is
                    // never returned.
                    var entityType = e.GetAttribute(IronAttributes.IronType).Value;
                    return entityType == type;
                });
            }

            public static FamilyHouses GetControllingHouseForArea(this EntityComponent region)
            {
                FamilyHouses familyHouseId = FamilyHouses.None;
                bool isPleasureGround = false;
                // The first Tavern, Theatre, College, Observatory or Palace child with a house
                // other than None wins and ends the scan; buildings whose house is None are passed
                // over, and a Garden only sets the flag.
                foreach (EntityComponent child in region.Children)
                {
                    IronTypes childType = child.GetAttribute(IronAttributes.IronType).Value ?? IronTypes.None;
                    switch (childType)
                    {
                        case IronTypes.Tavern:
                        case IronTypes.Theatre:
                        case IronTypes.College:
                        case IronTypes.Observatory:
                        case IronTypes.Palace:
                            familyHouseId = child.GetAttribute(IronAttributes.House).Value ?? FamilyHouses.None;
                            break;
                        case IronTypes.Garden:
                            isPleasureGround = true;
                            break;
                    }

                    if (familyHouseId != FamilyHouses.None)
                    {
                        break;
                    }
                }

                if(familyHouseId == FamilyHouses.None)
                {
                    // A House value of None, as opposed to no value, ends the chain, so HomeArea
                    // is read only when House is unset.
                    familyHouseId = region.GetAttribute(IronAttributes.House).Value ?? region.GetAttribute(IronAttributes.HomeArea).Value ?? FamilyHouses.None;
                }

                // A region whose only child is a Garden and that has no House or HomeArea value
                // becomes Neutral; a Garden beside an owned Palace still yields the Palace's
                // house.
                if(familyHouseId == FamilyHouses.None && isPleasureGround)
                {
                    familyHouseId = FamilyHouses.Neutral;
                }

                return familyHouseId;
            }
        }
    }
