using System;
using System.Collections.Generic;
using System.Linq;
using Canis.utils.ids;
using solnerex.core;
using solnerex.core.match;
using solnerex.core.match.selection;
using iron.match.selection.nodes;
using IronCanis.data;
using IronCanis.data.attributes;
using UnityEngine;

namespace iron.match.selection {
    public static class SelectionUtil {
        /// <summary>
        /// Gets a list of EntityComponents that are relevant to actionable
        /// selections, filtering out those that aren't necessary for other steps.
        /// </summary>
        public static IEnumerable<EntityComponent> GetActionEntities(this ISelectionNode selectionNode) {
            // Only entity-selecting nodes and CustomChoiceRequiredNode yield anything; every other
            // node yields an empty sequence.
            if (selectionNode is ISelectEntities targetNode) {
                IronBaseMatch ironMatch = Finder.FindOrThrow<IronBaseMatch>();

                switch (targetNode.Kind) {
                    case "MarchResolution":
                        yield break;
                    case "AssignOrders": // If we're in AssignOrder selection, we filter out the non-actionable units
                        foreach (EntityID entityid in targetNode.ValidTargets()) {
                            // Ids missing from AnimationEntities are skipped in every branch.
                            if (ironMatch.MatchData.AnimationEntities.All.TryGetValue(entityid, out EntityComponent ec)) { // Only Actionable units
                                IronTypes? ironType = ec.GetAttribute(IronAttributes.IronType).Value;
                                // Keeps only LAND, SEA and ECONOMY; an entity with no type is
                                // dropped as well.
                                if (ironType != IronTypes.LAND && ironType != IronTypes.SEA && ironType != IronTypes.ECONOMY) {
                                    continue;
                                }
                                yield return ec;
                            }
                        }
                        yield break;
                    default: // Otherwise we default to whatever is in the selectables
                        foreach (EntityID entityid in targetNode.ValidTargets()) {
                            if (ironMatch.MatchData.AnimationEntities.All.TryGetValue(entityid, out EntityComponent ec)) {
                                // A missing type is mapped to 0 and then checked like any other
                                // value.
                                if (validForActions(ec.GetAttribute(IronAttributes.IronType).Value ?? 0)) {
                                    yield return ec;
                                }
                            }
                        }
                        yield break;
                }
            } else if (selectionNode is CustomChoiceRequiredNode customNode) {
                if (customNode.Kind == "MusterOrConsolidate") {
                    if (Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities.All.TryGetValue(customNode.SourceEntity, out EntityComponent source)) {
                        // Yields the source's parent, not the source itself as the Muster branch
                        // does.
                        yield return source.Parent;
                    }
                } else if (customNode.Kind == "Muster" &&
                           Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities.All.TryGetValue(customNode.SourceEntity, out EntityComponent sourceEntity)) {
                    yield return sourceEntity;
                }
            }
        }

        private static bool validForActions(IronTypes ironType) {
            return ironType switch {
                IronTypes.ECONOMY => true,
                IronTypes.LAND => true,
                IronTypes.SEA => true,
                IronTypes.TANK => true,
                IronTypes.SUBMARINE => true,
                IronTypes.CATAPHRACT => true,
                IronTypes.DESTROYER => true,
                IronTypes.AIRBASE => true,
                _ => false
            };
        }

        public static IronNodeIndex? GetEntityAreaNodeIndex(this EntityComponent entityComponent) {
            IronNodeIndex? nodeIndex = null;
            // LAND and SEA entities are areas themselves; anything else walks up its parents, and
            // the result is null if the chain ends first.
            if (entityComponent.GetAttribute(IronAttributes.IronType).Value is IronTypes.LAND or IronTypes.SEA) {
                nodeIndex = entityComponent.GetAttribute(IronAttributes.Index).Value;
            } else if (entityComponent.Parent != null) {
                nodeIndex = GetEntityAreaNodeIndex(entityComponent.Parent);
            }

            return nodeIndex;
        }

        /// <summary>
        /// One entry per stack: the player's TANK, SUBMARINE, CATAPHRACT and DESTROYER units in
        /// each area, plus a separate entry for the player's SUBMARINEs inside each "Port" the
        /// player does not own. Empty stacks are left out. Example: an area with 2 tanks and a
        /// foreign port holding 1 of the player's submarines gives [1, 2], the port entry coming
        /// first.
        /// </summary>
        public static List<int> GetArmySizes(this EntityComponent playerEntity) {
            List<int> availableArmySizes = new List<int>();
            foreach (EntityComponent area in Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities.Map.Children) {
                int areaSize = 0;
                foreach (EntityComponent areaChild in area.Children) {
                    if (areaChild.OwningPlayerID == playerEntity.OwningPlayerID) {
                        IronTypes? attributeValue = areaChild.GetAttribute(IronAttributes.IronType).Value;
                        if (attributeValue != null) {
                            switch ((IronTypes)attributeValue) {
                                case IronTypes.TANK:
                                case IronTypes.SUBMARINE:
                                case IronTypes.CATAPHRACT:
                                case IronTypes.DESTROYER: {
                                    areaSize += 1;
                                    break;
                                }
                            }
                        }
                    } else if (areaChild.EntityName == "Port") {
                        int numCorvettes = 0;
                        foreach (EntityComponent shipChild in areaChild.Children) {
                            if (shipChild.OwningPlayerID == playerEntity.OwningPlayerID) {
                                IronTypes? attributeValue = shipChild.GetAttribute(IronAttributes.IronType).Value;
                                if (attributeValue == IronTypes.SUBMARINE) {
                                    numCorvettes += 1;
                                }
                            }
                        }

                        if (numCorvettes > 0) {
                            availableArmySizes.Add(numCorvettes);
                        }
                    }
                }

                if (areaSize > 0) {
                    availableArmySizes.Add(areaSize);
                }
            }

            return availableArmySizes;
        }

        /// <summary>
        /// Counts the four unit types among direct children, whoever owns them.
        /// </summary>
        public static int GetChildUnitCount(this EntityComponent areaEntity) {
            int numUnits = 0;
            foreach (EntityComponent child in areaEntity.Children) {
                IronTypes? attributeValue = child.GetAttribute(IronAttributes.IronType).Value;
                if (attributeValue != null) {
                    switch ((IronTypes)attributeValue) {
                        case IronTypes.TANK:
                        case IronTypes.SUBMARINE:
                        case IronTypes.CATAPHRACT:
                        case IronTypes.DESTROYER: {
                            numUnits += 1;
                            break;
                        }
                    }
                }
            }

            return numUnits;
        }

        /// <summary>
        /// Returns the highest army size available for the player.
        /// If the unit limit doesn't allow for this size, it returns the largest available.
        /// If there are no more units available, this returns -1 (or 1 if there are no children in
        /// the area)
        // <param name="playerEntity">The Player to check</param>
        // <param name="unitsInArea">The number of units the player has in the current area</param>
        /// </summary>
        public static int GetHighestAvailableArmySize(this EntityComponent playerEntity, int unitsInArea) {
            List<int>
                availableArmySizes =
                    GetArmySizes(playerEntity); // A list of all children of the map who are owned by player
            // Sorted descending so index i pairs the i-th largest stack with the i-th largest
            // capacity slot.
            availableArmySizes.Sort();
            availableArmySizes.Reverse();

            Dictionary<int, List<int>> unitSupplyCapacity = playerEntity.Parent
                .GetAttribute(IronAttributes.SupplyData).Value; // The entirety of the dictionary that holds each supply tier's max. army sizes 
            // A missing Supply counts as tier 0, and higher values are capped at the last tier.
            // Tiers are looked up by key, so SupplyData must hold keys 0 to Count-1; with no tiers
            // the lookup throws.
            int currentSupplyTier = Mathf.Clamp(playerEntity.GetAttribute(IronAttributes.Supply).Value ?? 0, 0,
                unitSupplyCapacity.Count - 1); // The current supply tier of the player
            List<int>
                currentSupplyCapacity =
                    new List<int>(unitSupplyCapacity[
                        currentSupplyTier]); // The max. army sizes the player has at their current supply teir
            currentSupplyCapacity.Sort();
            currentSupplyCapacity.Reverse();

            if (unitsInArea == 1) { // If the UE is alone in a province, we check if there are non 1-stackers available to make a 2-stack
                if (availableArmySizes.Count(a => a > 1) >=
                    currentSupplyCapacity.Count) { // If there are the same amount of non-1-stackers available as there are supply spaces, then it means all of the supply tiers are being used by non 1-stacks
                    return -1; // And as such we return -1, meaning no available army sizes are available
                }
            }

            int minCount =
                Math.Min(currentSupplyCapacity.Count,
                    availableArmySizes.Count); // We use the lower of the maximum army counts as some supply tiers may have more spots than the player has units available

            // Example: capacity [4,3,2] and stacks [3,3] return 4 at i=0. Capacity [3,2] and
            // stacks [3,2] find no room, and capacity [3,2,1] with the same stacks falls through
            // to 1.
            for (int i = 0; i < minCount; i++) { // We then iterate through both of these arraye the lower of their count to see if there's space for the highest unit available 
                int currentSupplyArmySize = currentSupplyCapacity[i];
                int availableUnitArmySize = availableArmySizes[i];
                if (currentSupplyArmySize > availableUnitArmySize) { // If there's space, then we return that value
                    return currentSupplyArmySize;
                }
            }

            if (availableArmySizes.Count >= currentSupplyCapacity.Count) { // If there's no space at all, we find either a 1-stack or -1
                return unitsInArea == 0 ? 1 : -1;
            }

            // Slots remain but none beats its paired stack, so the smallest slot is offered.
            return currentSupplyCapacity[^1];
        }

        /// <summary>
        /// The area's own owner wins; otherwise the first owned child decides. Null when nothing is
        /// owned.
        /// </summary>
        public static AccountID GetOwningPlayerID(this EntityComponent areaEntity) {
            if (areaEntity.OwningPlayerID != null) {
                return areaEntity.OwningPlayerID;
            }
            
            foreach (EntityComponent child in areaEntity.Children) {
                if (child.OwningPlayerID != null) {
                    return child.OwningPlayerID;
                }
            }

            return null;
        }
    }
}
