using System;
using System.Collections.Generic;
using solnerex.core;
using solnerex.core.match;
using iron.util;
using IronCanis.data;
using IronCanis.data.attributes;
using UnityEngine;

namespace iron.match.renderers.area
{
    /// <summary>
    /// Keeps one figure per child unit of the area model, each on its own anchor, and frees that
    /// anchor when the unit leaves the area.
    /// </summary>
    public class AreaUnitRenderer : VersionedSubscriber<EntityComponent>
    {
        /// <summary>
        /// An index to indicate which anchor should be the primary anchor. This allows
        /// one to decide where Power and Defense tokens potentially go first.
        /// </summary>
        [SerializeField]
        private int primaryAnchorIndex = -1;

        /// <summary>
        /// A list of all unit anchors. They will be sorted northern-coordinate first, so anchor(0) 
        /// will always be the northern-most anchor.
        /// </summary>
        [SerializeField]
        private Vector3[] unitAnchors;

        /// <summary>
        /// A parallel array to <see cref="unitAnchors"/> which represents the rotation of each unit when it is 
        /// mounted to that <see cref="unitAnchors"/> anchor.
        /// </summary>
        [SerializeField]
        private Quaternion[] unitRotations;
        
        
        [SerializeField]
        private GameObject footmanPrefab;
        
        [SerializeField]
        private GameObject knightPrefab;
        
        [SerializeField]
        private GameObject siegePrefab;
        
        [SerializeField]
        private GameObject shipPrefab;



        /// <summary>
        /// Units that had a figure before this update. Any still here after the child loop has left
        /// the area and gets destroyed.
        /// </summary>
        private readonly HashSet<EntityComponent> staleUnits = new HashSet<EntityComponent>();
        private readonly HashSet<int> usedAnchors = new HashSet<int>();
        /// <summary>
        /// The anchor each unit holds. Its values match usedAnchors, and both change together in
        /// GetAnchorForUnit and RemoveUnit.
        /// </summary>
        private readonly Dictionary<EntityComponent, int> entityAnchors = new Dictionary<EntityComponent, int>();
        private readonly Dictionary<EntityComponent, Transform> entityTransforms = new Dictionary<EntityComponent, Transform>();

        private void Awake()
        {
            // Sorting here makes anchor 0 the northern-most, which the north-first search in
            // GetFirstUnitAnchor relies on. unitRotations is sorted with it when it covers every
            // anchor, so each rotation stays with its anchor.
            if (unitRotations != null && unitRotations.Length >= unitAnchors.Length)
            {
                Array.Sort(unitAnchors, unitRotations, Comparer<Vector3>.Create(northFirstSort));
            }
            else
            {
                Array.Sort(unitAnchors, northFirstSort);
            }
        }

        /// <summary>
        /// Sorts northern Vectors first, allowing for deterministic anchor choices.
        /// </summary>
        private int northFirstSort(Vector3 a, Vector3 b)
        {
            // Never returns 0, so the order of anchors at equal height depends on the sort and is
            // not guaranteed to be stable.
            return a.z >= b.z ? -1 : 1;
        }

        /// <summary>
        /// Rebuilds the figure set: it starts by marking every known unit stale, clears the mark
        /// for each child still present, then removes whatever is left.
        /// </summary>
        protected override void dirtyUpdate()
        {
            staleUnits.Clear();
            staleUnits.UnionWith(entityTransforms.Keys);

            foreach (EntityComponent unit in this.model.Children)
            {
                

                // ignore units that don't have a valid iron type
                var unitType = unit.GetAttribute(IronAttributes.IronType).Value;
                // A child without an iron type is left out of the loop while still counted in
                // staleUnits, so a figure it had before is removed.
                if (!unitType.HasValue)
                {
                    continue;
                }

                // remove the unit from the staleUnits list, so it won't be removed and destroyed
                staleUnits.Remove(unit);
                
                // If no GameObject exists for the unit yet, create one
                if (!entityTransforms.ContainsKey(unit))
                {
                    // determine which object to instantiate, based on the unit type
                    GameObject prefab = null;
                    switch (unitType.Value)
                    {
                        case IronTypes.Footman:
                            prefab = footmanPrefab;
                            break;
                        case IronTypes.Ship:
                            prefab = shipPrefab;
                            break;
                        case IronTypes.Knight:
                            prefab = knightPrefab;
                            break;
                        case IronTypes.Siege:
                            prefab = siegePrefab;
                            break;
                        default:
                            // Inside a switch, continue moves on to the next child, so unit types
                            // with no prefab get no figure.
                            continue;
                    }
                    
                    // instantiate the prefab, set its name, and apply its data composition model
                    GameObject newUnitObject = Instantiate(prefab, transform, false);
                    newUnitObject.name = prefab.name;
                    // The figure reads its own data from the unit through the
                    // SubscriptionProvider, so the prefab needs that component.
                    newUnitObject.GetComponent<SubscriptionProvider>().Data = unit;

                    // move the object to the best anchor, based on its current position
                    newUnitObject.transform.position = GetAnchorForUnit(unit, transform.position);
                    // Must run after GetAnchorForUnit, because the rotation is looked up from the
                    // anchor that call records.
                    newUnitObject.transform.localRotation = GetFinalRotation(unit);

                    // add the object, so we'll remember it in the future
                    AddUnit(unit, newUnitObject.transform);
                }
            }
            
            // The loop runs over staleUnits, which RemoveUnit never changes, so removing units
            // here is allowed.
            foreach (var unit in staleUnits)
            {
                RemoveUnit(unit, true);
            }
        }

        /// <summary>
        /// Returns the position of the first occupied anchor in <see cref="unitAnchors"/> that is occupied.
        /// You can consider it the "starting point" of unit placement.
        /// </summary>
        public Vector3? GetFirstUnitAnchor()
        {
            // With no used anchors there is no starting point, and callers get null.
            if (usedAnchors.Count <= 0)
            {
                return null;
            }

            // When the primary anchor is occupied it wins over the north-first order, for example
            // primaryAnchorIndex 2 beats an occupied anchor 0.
            if (primaryAnchorIndex >= 0 && usedAnchors.Contains(primaryAnchorIndex))
            {
                return unitAnchors[primaryAnchorIndex];
            }

            // loop through the anchors (which are north-sorted), and return the first occupied position
            for (int i = 0; i < unitAnchors.Length; i++)
            {
                if (usedAnchors.Contains(i))
                {
                    return unitAnchors[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Returns null when the unit has no figure in this area.
        /// </summary>
        public Transform GetUnitTransform(EntityComponent entityComponent)
        {
            Transform result;
            entityTransforms.TryGetValue(entityComponent, out result);
            return result;
        }

        /// <summary>
        /// Gets the closest unoccupied anchor to the passed position.
        /// </summary>
        public Vector3 GetAnchorForUnit(EntityComponent entityComponent, Vector3 nearPosition)
        {
            // if the unit already has an anchor point in the area, return that
            if (entityAnchors.ContainsKey(entityComponent))
            {
                // Asking again for the same unit returns the same anchor, so it does not take a
                // second one.
                int anchorIndex = entityAnchors[entityComponent];
                return unitAnchors[anchorIndex];
            }

            
            // loop through the anchors and get the closest unoccupied anchor
            int closestAnchorIndex = -1;
            // Compares squared distances, which keeps the same order as real distances without a
            // square root.
            float closestSqrDistance = float.MaxValue;
            for (int i = 0; i < unitAnchors.Length; i++)
            {
                if (usedAnchors.Contains(i))
                {
                    continue;
                }

                float currentSqrDistance = (nearPosition - unitAnchors[i]).sqrMagnitude;
                if (currentSqrDistance < closestSqrDistance)
                {
                    closestSqrDistance = currentSqrDistance;
                    closestAnchorIndex = i;
                }
            }

            // track that we're using this anchor
            if (closestAnchorIndex != -1 && usedAnchors.Add(closestAnchorIndex))
            {
                entityAnchors[entityComponent] = closestAnchorIndex;
                return unitAnchors[closestAnchorIndex];
            }
            
            // The unit keeps no anchor here, so a later call searches again and RemoveUnit has no
            // anchor to free.
            Debug.LogWarning("Moving to area with no free anchor, falling back to central unit anchor position");
            return transform.position;
        }

        /// <summary>
        /// Parents with worldPositionStays set to true, so a transform moved in from another area
        /// keeps its world position.
        /// </summary>
        public void AddUnit(EntityComponent entityComponent, Transform unitTransform)
        {
            entityTransforms[entityComponent] = unitTransform;
            unitTransform.SetParent(transform, true);
        }

        /// <summary>
        /// The destroyUnit flag set to false lets a caller take a figure elsewhere without
        /// destroying it. The anchor is freed either way.
        /// </summary>
        public void RemoveUnit(EntityComponent entityComponent, bool destroyUnit)
        {
            Transform unitTransform;
            if (entityTransforms.TryGetValue(entityComponent, out unitTransform))
            {
                // A figure whose parent is already another area stays in this map, but its anchor
                // is still freed below.
                if (unitTransform != null && unitTransform.parent == transform)
                {
                    if(destroyUnit)
                        Destroy(unitTransform.gameObject);

                    entityTransforms.Remove(entityComponent);
                }
            }

            int anchorIndex;
            if (entityAnchors.TryGetValue(entityComponent, out anchorIndex))
            {
                usedAnchors.Remove(anchorIndex);
                entityAnchors.Remove(entityComponent);
            }
        }


        /// <summary>
        /// A unit with no anchor, or an anchor past the end of unitRotations, gets the identity
        /// rotation.
        /// </summary>
        public Quaternion GetFinalRotation(EntityComponent entityComponent)
        {
            var result = Quaternion.identity;
            if (entityAnchors.TryGetValue(entityComponent, out var anchorIndex) && anchorIndex >= 0 && anchorIndex < unitRotations.Length)
            {
                result = unitRotations[anchorIndex];
            }

            return result;
        }
    }
}
