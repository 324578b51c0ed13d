/*
 * Indexes the area and port components on the direct children of this object by node index, and
 * routes lookups, focus calls and unit placement through that index. Awake builds both
 * dictionaries and the combined list once, so every other method depends on Awake having run
 * first. The index-based Transform getters fall back to this object's own transform when nothing
 * is registered, and adding or removing a unit for an unregistered area does nothing. For units of
 * type HandsOfTheKing in an area whose model has HasPort set, the anchor, add and remove methods
 * use the port's unit renderer instead of the area's. Because all three apply the same test, a
 * unit is anchored, added and removed on the same renderer.
 */
using Canis.utils.ids;
using solnerex.core.match;
using IronCanis.data;
using IronCanis.data.attributes;
using iron.match.selection;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace iron.match.entities
{
    public class AreaEntities : MonoBehaviour
    {
        /// <summary>
        /// Keyed by each area's NodeLocation. A later child with the same location replaces the
        /// earlier entry.
        /// </summary>
        private Dictionary<IronNodeIndex, AreaEntity> areaEntityLookup;
        /// <summary>
        /// Keyed by the port's ParentNodeLocation, so a port is looked up with the index of the
        /// area it belongs to, not an index of its own.
        /// </summary>
        private Dictionary<IronNodeIndex, PortEntity> areaPortLookup;
        /// <summary>
        /// Holds areas and ports in child order. A child carrying both components appears twice,
        /// and entries replaced in the lookups by a duplicate key remain in this list.
        /// </summary>
        public List<BaseEntity> AllAreaEntities { get; private set; }

        private void Awake()
        {
            areaEntityLookup = new Dictionary<IronNodeIndex, AreaEntity>();
            areaPortLookup = new Dictionary<IronNodeIndex, PortEntity>();
            // The child count is enough capacity when each child has at most one of the two
            // components.
            AllAreaEntities = new List<BaseEntity>(transform.childCount);
            for (int i = 0; i < transform.childCount; i++)
            {
                AreaEntity areaEntity = transform.GetChild(i).GetComponent<AreaEntity>();
                if (areaEntity != null)
                {
                    areaEntityLookup[areaEntity.NodeLocation] = areaEntity;
                    AllAreaEntities.Add(areaEntity);
                }

                // This is checked separately from the area test, so one child can register in both
                // lookups.
                PortEntity portEntity = transform.GetChild(i).GetComponent<PortEntity>();
                if (portEntity != null)
                {
                    areaPortLookup[portEntity.ParentNodeLocation] = portEntity;
                    AllAreaEntities.Add(portEntity);
                }
            }
        }

        private void OnDestroy()
        {
            areaEntityLookup.Clear();
        }

        public AreaEntity GetAreaEntity(IronNodeIndex ironNodeIndex)
        {
            // TryGetValue leaves area null on a miss, so an unknown index returns null instead of
            // throwing.
            areaEntityLookup.TryGetValue(ironNodeIndex, out var area);

            return area;
        }

        public PortEntity GetPortEntity(IronNodeIndex ironNodeIndex)
        {
            areaPortLookup.TryGetValue(ironNodeIndex, out var port);

            return port;
        }

        public void FocusPort(IronNodeIndex ironNodeIndex)
        {
            areaPortLookup.TryGetValue(ironNodeIndex, out var port);

            // The ?. only guards against a missing port. A registered port must also carry an
            // AreaSelectionEntity for OnFocus to be reached.
            port?.GetComponent<AreaSelectionEntity>().OnFocus();
        }

        public void FocusArea(IronNodeIndex ironNodeIndex)
        {
            areaEntityLookup.TryGetValue(ironNodeIndex, out var area);

            area?.GetComponent<AreaSelectionEntity>().OnFocus();
        }

        public Transform GetAreaTransform(IronNodeIndex ironNodeIndex)
        {
            areaEntityLookup.TryGetValue(ironNodeIndex, out var area);

            // On a miss this object's own transform is returned, so callers get a position even
            // for unknown nodes.
            return area != null ? area.transform : transform;
        }

        public Transform GetAreaPlayerBannerAnchor(IronNodeIndex ironNodeIndex)
        {
            areaEntityLookup.TryGetValue(ironNodeIndex, out var area);

            // Uses the area's BannerAnchor first, then the area's transform, and this object's
            // transform when the area is unknown.
            return area != null ? area.BannerAnchor ?? area.transform : transform;
        }

        public Transform GetAreaPowerFXAnchor(IronNodeIndex ironNodeIndex)
        {
            areaEntityLookup.TryGetValue(ironNodeIndex, out var area);

            return area != null ? area.PowerFXAnchor ?? area.transform : transform;
        }

        public Transform GetPortPowerFXAnchor(IronNodeIndex ironNodeIndex)
        {
            areaPortLookup.TryGetValue(ironNodeIndex, out var port);

            // Follows the same fallback order as the area anchors, but looks up the port
            // registered under the area's node index.
            return port != null ? port.PowerFXAnchor ?? port.transform : transform;
        }
        public Transform GetPortTransform(IronNodeIndex ironNodeIndex)
        {
            areaPortLookup.TryGetValue(ironNodeIndex, out var port);

            return port != null ? port.transform : transform;
        }

        public Transform GetAreaUnitAnchorTransform(IronNodeIndex ironNodeIndex)
        {
            areaEntityLookup.TryGetValue(ironNodeIndex, out var area);

            return area != null ? area.AreaUnitRenderer.transform : transform;
        }

        public Transform GetUnitTransform(EntityComponent entityComponent)
        {
            // This local shadows the component's transform property. As a result, the fallbacks
            // used by the other getters do not apply here, and null comes back when no area
            // matches.
            Transform transform = null;

            // The index comes from the unit's parent first and from the grandparent only if the
            // parent has none. For example, a parent whose Index value is null yields Invalid and
            // triggers the second lookup.
            IronNodeIndex nodeIndex = entityComponent.Parent.GetAttribute<IronNodeIndex?>(IronAttributes.Index).Value
                ?? IronNodeIndex.Invalid;

            if (nodeIndex == IronNodeIndex.Invalid)
            {
                nodeIndex = entityComponent.Parent?.Parent?.GetAttribute<IronNodeIndex?>(IronAttributes.Index).Value
                    ?? IronNodeIndex.Invalid;
            }

            // If neither ancestor carries an index, there is no area to ask.
            if (nodeIndex == IronNodeIndex.Invalid)
            {
                return null;
            }

            if(areaEntityLookup.TryGetValue(nodeIndex, out var area))
            {
                // HandsOfTheKing is placed through the port renderer when the area has a port, by
                // the same rule as AddUnitToArea; otherwise through the area renderer. The port
                // indexer throws if HasPort is true but no port was registered for the node.
                if(entityComponent.GetAttribute<IronTypes?>(IronAttributes.IronType).Value == IronTypes.HandsOfTheKing)
                {
                    if(area.AreaUnitRenderer.Model.GetAttribute(IronAttributes.HasPort).Value == true)
                    {
                        transform = areaPortLookup[nodeIndex].AreaUnitRenderer.GetUnitTransform(entityComponent);
                    }
                    else
                    {
                        transform = area.AreaUnitRenderer.GetUnitTransform(entityComponent);
                    }
                }
                else
                {
                    transform = area.AreaUnitRenderer.GetUnitTransform(entityComponent);
                }
            }

            // This is null when the index is valid but no area was registered for it.
            return transform;
        }

        public Vector3 GetAnchorForUnit(IronNodeIndex ironNodeIndex, EntityComponent entityComponent, Vector3 nearPosition)
        {
            // The world origin is returned unchanged when the node has no registered area.
            Vector3 position = Vector3.zero;

            if (areaEntityLookup.TryGetValue(ironNodeIndex, out var area))
            {
                if (entityComponent.GetAttribute<IronTypes?>(IronAttributes.IronType).Value == IronTypes.HandsOfTheKing)
                {
                    if (area.AreaUnitRenderer.Model.GetAttribute(IronAttributes.HasPort).Value == true)
                    {
                        // Returning here keeps the area renderer below from also being asked. The
                        // port indexer throws if HasPort is set but no port was registered for
                        // this node.
                        return areaPortLookup[ironNodeIndex].AreaUnitRenderer.GetAnchorForUnit(entityComponent, nearPosition);
                    }
                }

                position = area.AreaUnitRenderer.GetAnchorForUnit(entityComponent, nearPosition);
            }

            return position;
        }

        public void AddUnitToArea(IronNodeIndex ironNodeIndex, EntityComponent entityComponent, Transform unitTransform)
        {
            if (areaEntityLookup.TryGetValue(ironNodeIndex, out var area))
            {
                if (entityComponent.GetAttribute<IronTypes?>(IronAttributes.IronType).Value == IronTypes.HandsOfTheKing)
                {
                    if (area.AreaUnitRenderer.Model.GetAttribute(IronAttributes.HasPort).Value == true)
                    {
                        // The return after this keeps the unit from also being added to the area
                        // renderer. RemoveUnitFromArea repeats this test so that removal reaches
                        // the renderer that holds the unit.
                        areaPortLookup[ironNodeIndex].AreaUnitRenderer.AddUnit(entityComponent, unitTransform);
                        return;
                    }
                }

                area.AreaUnitRenderer.AddUnit(entityComponent, unitTransform);
            }
        }

        public void RemoveUnitFromArea(IronNodeIndex ironNodeIndex, EntityComponent entityComponent, bool destroyUnit)
        {
            if (areaEntityLookup.TryGetValue(ironNodeIndex, out var area))
            {
                if (entityComponent.GetAttribute<IronTypes?>(IronAttributes.IronType).Value == IronTypes.HandsOfTheKing)
                {
                    if (area.AreaUnitRenderer.Model.GetAttribute(IronAttributes.HasPort).Value == true)
                    {
                        // destroyUnit is passed to whichever renderer holds the unit.
                        areaPortLookup[ironNodeIndex].AreaUnitRenderer.RemoveUnit(entityComponent, destroyUnit);
                        return;
                    }
                }

                area.AreaUnitRenderer.RemoveUnit(entityComponent, destroyUnit);
            }
        }

        public Quaternion GetUnitRotationForArea(EntityComponent entityComponent)
        {
            // This uses the same parent-then-grandparent index lookup as GetUnitTransform, but
            // without port routing: when an area is found, the rotation comes from the area
            // renderer even for HandsOfTheKing.
            IronNodeIndex nodeIndex = entityComponent.Parent.GetAttribute<IronNodeIndex?>(IronAttributes.Index).Value
                ?? IronNodeIndex.Invalid;

            if (nodeIndex == IronNodeIndex.Invalid)
            {
                nodeIndex = entityComponent.Parent.Parent.GetAttribute<IronNodeIndex?>(IronAttributes.Index).Value
                    ?? IronNodeIndex.Invalid;
            }

            if (areaEntityLookup.TryGetValue(nodeIndex, out var area))
            {
                return area.AreaUnitRenderer.GetFinalRotation(entityComponent);
            }

            // The identity rotation is returned when no area matches, including when both
            // ancestors lack an index.
            return Quaternion.identity;
        }
    }
}
