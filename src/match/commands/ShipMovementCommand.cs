/*
 * Moves units by ship from a source area to a destination area. It creates a temporary
 * "ShipCenter" object for the camera to follow and moves it to the units' centroid on every step.
 * The path comes from the ship-marching registry, or is built from the units' average position
 * when none is found. Each unit gets a sequential chain of waypoint moves. All chains run in
 * parallel with shipStaggerTime passed as the stagger. Afterwards the camera stops following and
 * the center object is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Canis.utils.ids;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.data.composition;
using solnerex.core.match;
using iron.camera;
using iron.match.entities;
using iron.match.renderers.unit;
using iron.match.waypoints;
using UnityEngine;

namespace iron.match.commands
{
    public sealed class ShipMovementCommand : IronMatchCommand
    {
        public override bool Blocking => true;

        private readonly EntityID source;
        private readonly List<EntityID> movingEntities;
        private readonly EntityID destination;
        private readonly IronEntities ironEntities;
        private readonly AreaEntities areaEntities;
        /// <summary>
        /// Passed unchanged to Parallel when the per-unit chains are combined.
        /// </summary>
        private readonly float shipStaggerTime;

        private const float MoveSpeed = 2.5f;
        private const string PathRegistryPath = "Match/ShipMarchingPathRegistry";

        public ShipMovementCommand(EntityID source, List<EntityID> movingEntities, EntityID destination, float shipStaggerTime)
        {
            this.source = source;
            this.movingEntities = movingEntities;
            this.destination = destination;
            this.shipStaggerTime = shipStaggerTime;
            ironEntities = Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities;
            areaEntities = Finder.FindOrThrow<AreaEntities>();
        }

        protected override IEnumerator execute()
        {
            AreaEntity sourceArea = getAreaEntityFromEntityId(source);
            AreaEntity destinationArea = getAreaEntityFromEntityId(destination);
            List<AreaEntity> sourceDestination = new List<AreaEntity>() { sourceArea, destinationArea };

            List<Transform> unitTransforms = new List<Transform>(movingEntities.Count);
            foreach (EntityID id in movingEntities)
            {
                EntityComponent entity = ironEntities[id];
                Transform unitTransform = areaEntities.GetUnitTransform(entity);
                unitTransforms.Add(unitTransform);
            }

            CameraControlProvider cameraControl = Finder.FindOrThrow<CameraControlProvider>();
            // Temporary camera anchor, repositioned during the movement loop and destroyed when
            // the movement finishes.
            GameObject shipCenter = new GameObject("ShipCenter");
            shipCenter.transform.position = calculateTransformCenterPoint(unitTransforms);
            cameraControl.FollowTarget(shipCenter.transform);

            // Same centroid as the camera anchor, kept for the fallback path when the registry has
            // no entry for this source and destination.
            Vector3 averagePosition = calculateTransformCenterPoint(unitTransforms);
            ShipMarchingPathRegistry registry = Resources.Load<ShipMarchingPathRegistry>(PathRegistryPath);
            ShipMarchingPathData pathData = registry.GetPathData(sourceArea.NodeLocation, destinationArea.NodeLocation);

            SeaBridgePath path = null;
            if (pathData != null)
            {
                path = new SeaBridgePath(sourceDestination, pathData);
            } else
            {
                path = new SeaBridgePath(sourceDestination, averagePosition);
            }
            // If the path cannot be calculated, the command ends before any unit moves.
            if (!path.CalculatePath())
            {
                yield break;
            }

            List<Command> moveShips = new List<Command>();
            for (int i = 0; i < unitTransforms.Count; i++)
            {
                // Each unit's chain is made from the waypoints GetNextWaypoint returns until it
                // returns null.
                SeaBridgeWaypoint waypoint = path.GetNextWaypoint();
                List<Command> moveToPathHead = new List<Command>();
                Transform target = unitTransforms[i];
                while (waypoint != null)
                {
                    System.Action onMoveStart = null;
                    System.Action onMoveEnd = null;
                    // The head waypoint starts the move animation and the tail waypoint ends it.
                    // Because of the else-if, a path whose head is also its tail gets only
                    // MoveStart.
                    if (waypoint == path.PathHead.Value)
                    {
                        onMoveStart = () => { target.GetComponent<UnitRenderer>().UnitAnimations.MoveStart(); };
                    } else if (waypoint == path.PathTail.Value)
                    {
                        onMoveEnd = () => { target.GetComponent<UnitRenderer>().UnitAnimations.MoveEnd(); };
                    }
                    MoveTransformToWaypoint transformCommand = new MoveTransformToWaypoint(target, waypoint.WorldPosition, MoveSpeed, true, onMoveStart, onMoveEnd);
                    moveToPathHead.Add(transformCommand);
                    waypoint = path.GetNextWaypoint();
                }
                IEnumerator parallelCommand = null;
                // Folds the moves into one sequence. For waypoints A, B and C it builds
                // A.Then(B).Then(C), so each unit visits them in order.
                moveToPathHead.ForEach(command => parallelCommand = parallelCommand == null ? command : parallelCommand.Then(command));
                moveShips.Add(parallelCommand.AsCommand());
            }
            Command runInParallel = moveShips.Parallel(shipStaggerTime);
            while (runInParallel.MoveNext())
            {
                // The anchor is recomputed before every yield so the camera tracks the moving
                // group.
                shipCenter.transform.position = calculateTransformCenterPoint(unitTransforms);
                yield return runInParallel.Current;
            }

            cameraControl.UnfollowTarget();
            Object.Destroy(shipCenter);
        }

        /// <summary>
        /// Returns the mean world position. An empty list divides by zero and gives NaN components.
        /// </summary>
        private Vector3 calculateTransformCenterPoint(List<Transform> transforms)
        {
            Vector3 centerPoint = Vector3.zero;
            for (int i = 0; i < transforms.Count; i++)
            {
                centerPoint += transforms[i].position;
            }
            centerPoint /= transforms.Count;
            return centerPoint;
        }

        /// <summary>
        /// Reads the entity's Index attribute. A missing index is passed to GetAreaEntity as node
        /// index -1.
        /// </summary>
        private AreaEntity getAreaEntityFromEntityId(EntityID id)
        {
            EntityComponent entity = ironEntities[id];
            IronCanis.data.IronNodeIndex? index = entity.GetAttribute<IronCanis.data.IronNodeIndex?>(IronCanis.data.attributes.IronAttributes.Index).Value;
            AreaEntity areaEntity = areaEntities.GetAreaEntity(index ?? (IronCanis.data.IronNodeIndex)(-1));
            return areaEntity;
        }
    }
}
