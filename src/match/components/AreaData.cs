/*
 * Exposes an area entity's supply and power counts and lets callers find the area's child entities
 * by their iron type. The two attributes are fetched once in the constructor and read live through
 * the properties. Both lookup methods walk the children of the entity component held by this
 * component's composition, in list order, and stop at the first match.
 */
using System.Collections.Generic;
using Canis.attributes;
using solnerex.core.data.composition;
using solnerex.core.match;
using IronCanis.data;
using IronCanis.data.attributes;

namespace iron.match.components
{
    public class AreaData : DataComponent
    {
        private readonly IAttribute<int?> supplyCount;
        private readonly IAttribute<int?> powerCount;

        public AreaData(ReadOnlyAttributes attributes)
        {
            supplyCount = attributes.GetAttribute(IronAttributes.Supply);
            powerCount = attributes.GetAttribute(IronAttributes.Power);
        }

        /// <summary>
        /// A null attribute value reads as 0, so an unset count looks the same as a count of zero.
        /// </summary>
        public int SupplyCount => supplyCount.Value ?? 0;
        public int PowerCount => powerCount.Value ?? 0;
        
        public bool HasChildOfType(IronTypes type)
        {
            // The composition this component belongs to must hold an EntityComponent, since GetOne
            // is used to reach the children.
            List<EntityComponent> childEntities = Composition.GetOne<EntityComponent>().Children;
            foreach (EntityComponent child in childEntities)
            {
                ReadOnlyAttribute<IronTypes?> ironType = child.GetAttribute<IronTypes?>(IronAttributes.IronType);
                // Children whose type attribute has no value are skipped.
                if (ironType.Value != null)
                {
                    if (ironType.Value == type)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the first child in list order whose type matches, or null when none does; a
        /// second child of the same type is never returned.
        /// </summary>
        public EntityComponent GetEntityFromChildType(IronTypes type)
        {
            List<EntityComponent> childEntities = Composition.GetOne<EntityComponent>().Children;
            foreach (EntityComponent child in childEntities)
            {
                ReadOnlyAttribute<IronTypes?> ironType = child.GetAttribute<IronTypes?>(IronAttributes.IronType);
                if (ironType.Value != null)
                {
                    if (ironType.Value == type)
                    {
                        return child;
                    }
                }
            }

            return null;
        }
    }
}
