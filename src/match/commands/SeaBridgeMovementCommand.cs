/*
 * Animates units crossing sea regions. It first resolves areas for the source, each sea region and
 * the destination. It takes a path from the registry, or builds one from the units' average
 * position, and renders it. Units walk together to the path head, switch to sea-bridge travel, and
 * a ship prefab carries the camera along the remaining waypoints. Finally the units are placed at
 * the ship's last position, and the path and ship are destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.data.composition;
using solnerex.core.match;
using Canis.utils.ids;
using iron.camera;
using iron.match.entities;
using iron.match.renderers.unit;
using iron.match.waypoints;
using UnityEngine;

namespace iron.match.commands
{
    public sealed class SeaBridgeMovementCommand : IronMatchCommand
    {
        public override bool Blocking => true;

        private readonly EntityID source;
        private readonly List<EntityID> movingEntities;
        private readonly EntityID destination;
        /// <summary>
        /// Sea region entity IDs, in the order they are crossed between source and destination.
        /// </summary>
        private readonly List<EntityID> seaRegions;
        private readonly IronEntities ironEntities;
        private readonly AreaEntities areaEntities;
        /// <summary>
        /// Ship created after the units reach the path head, and destroyed at the end of execute.
        /// </summary>
        private GameObject seaBridgeShipInstance;

        /// <summary>
        /// Speed used for every waypoint move, both the units' walk and the ship's voyage.
        /// </summary>
        private const float MoveSpeed = 2.5f;
        private const string PathRegistryPath = "Match/SeaBridgePathRegistry";
        private const string PathPrefabName = "Match/SeaBridgePath";
        private const string ShipPrefabName = "Match/SeaBridgeShip";

        public SeaBridgeMovementCommand(EntityID source, List<EntityID> movingEntities, EntityID destination, List<EntityID> seaRegions)
        {
            this.source = source;
            this.movingEntities = movingEntities;
            this.destination = destination;
            this.seaRegions = seaRegions;
            // All entity lookups in this command go through the match's animation entities.
            ironEntities = Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities;
            areaEntities = Finder.FindOrThrow<AreaEntities>();
        }

        protected override IEnumerator execute()
        {
            // Holds the source, each sea region in order, and the destination. For example, two
            // sea regions give [source, sea0, sea1, destination], which is four entries.
            List<AreaEntity> sourceDestination = new List<AreaEntity>(seaRegions.Count + 2);
            sourceDestination.Add(getAreaEntityFromEntityId(source));
            for (int i = 0; i < seaRegions.Count; i++)
            {
                sourceDestination.Add(getAreaEntityFromEntityId(seaRegions[i]));
            }
            sourceDestination.Add(getAreaEntityFromEntityId(destination));

            List<Transform> unitTransforms = new List<Transform>(movingEntities.Count);
            // Centroid of the moving units, used only for the fallback path. Units at (0,0,0) and
            // (2,0,4) give (1,0,2). With no moving entities this is 0/0, so every component
            // becomes NaN.
            Vector3 averagePosition = Vector3.zero;
            foreach (EntityID id in movingEntities)
            {
                EntityComponent entity = ironEntities[id];
                Transform unitTransform = areaEntities.GetUnitTransform(entity);
                unitTransforms.Add(unitTransform);
                averagePosition += unitTransform.position;
            }
            averagePosition /= movingEntities.Count;

            SeaBridgePathRegistry registry = Resources.Load<SeaBridgePathRegistry>(PathRegistryPath);
            // The lookup is keyed by the first and last node locations, and the full region list
            // is passed along with them.
            SeaBridgePathData pathData = registry.GetPathData(sourceDestination.First().NodeLocation, sourceDestination.Last().NodeLocation, sourceDestination);

            // A missing path only logs a warning. Execution goes on with the fallback path built
            // from averagePosition.
            if (pathData == null)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("[SeaBrideMovementCommand] No path found " + $"from {sourceDestination.First().NodeLocation} and {sourceDestination.Last().NodeLocation}");
                for (int i = 0; i < sourceDestination.Count; i++)
                {
                    sb.AppendLine($"Region {i}: {sourceDestination[i].NodeLocation}");
                }
                Debug.LogWarning(sb);
            }
            SeaBridgePath path = pathData == null ? new SeaBridgePath(sourceDestination, averagePosition) : new SeaBridgePath(sourceDestination, pathData);
            // If the path cannot be calculated, the command ends before anything is rendered or
            // moved.
            if (!path.CalculatePath())
            {
                yield break;
            }
            SeaBridgePathRenderer tmp = Resources.Load<SeaBridgePathRenderer>(PathPrefabName);
            SeaBridgePathRenderer pathRendererInstance = Object.Instantiate(tmp);
            pathRendererInstance.RenderSeaBridge(path);

            // The first waypoint is the gathering point where every unit walks before boarding.
            SeaBridgeWaypoint currentWaypoint = path.GetNextWaypoint();

            List<Command> moveToPathHead = new List<Command>(movingEntities.Count);
            foreach (Transform unit in unitTransforms)
            {
                unit.GetComponent<UnitRenderer>().UnitAnimations.MoveStart();
                moveToPathHead.Add(new MoveTransformToWaypoint(unit, currentWaypoint.WorldPosition, MoveSpeed, true));
            }
            // The parallel command is stepped manually and each Current is yielded, so this
            // coroutine resumes only after all units have arrived.
            Command moveUnitsToSea = moveToPathHead.Parallel();
            while (moveUnitsToSea.MoveNext())
            {
                yield return moveUnitsToSea.Current;
            }

            toggleSeaBridgeTravelForUnits(unitTransforms, true);

            GameObject shipPrefab = Resources.Load<GameObject>(ShipPrefabName);
            seaBridgeShipInstance = Object.Instantiate(shipPrefab, currentWaypoint.WorldPosition, Quaternion.identity);
            SubscriptionProvider subscriptionProvider = seaBridgeShipInstance.GetComponent<SubscriptionProvider>();
            // The ship's data is a clone of the player who owns the first moving unit.
            EntityComponent player = ironEntities.GetPlayerByAccount(ironEntities[movingEntities[0]].OwningPlayerID);
            subscriptionProvider.Data = new DataComposition(new DataComponent[] { player.Clone() });
            seaBridgeShipInstance.GetComponent<UnitRenderer>().EnableSeaBridgeGlow();

            CameraControlProvider cameraControl = Finder.FindOrThrow<CameraControlProvider>();
            cameraControl.FollowTarget(seaBridgeShipInstance.transform);

            // The ship spawns at the first waypoint, so the next waypoint is its first target. The
            // loop ends when GetNextWaypoint returns null.
            currentWaypoint = path.GetNextWaypoint();
            while (currentWaypoint != null)
            {
                MoveTransformToWaypoint moveToWaypoint = new MoveTransformToWaypoint(seaBridgeShipInstance.transform, currentWaypoint.WorldPosition, MoveSpeed, true);
                while (moveToWaypoint.MoveNext())
                {
                    yield return moveToWaypoint.Current;
                }
                currentWaypoint = path.GetNextWaypoint();
            }
            cameraControl.UnfollowTarget();

            // Units are moved to the ship's final position and leave travel mode, before the path
            // and ship are destroyed.
            toggleSeaBridgeTravelForUnits(unitTransforms, false, seaBridgeShipInstance.transform.position);
            Object.Destroy(pathRendererInstance.gameObject);
            Object.Destroy(seaBridgeShipInstance.gameObject);
        }

        /// <summary>
        /// With travelOn true, this ends the move animation and enables sea-bridge travel. With
        /// false, it places each unit at finalPosition and disables travel. finalPosition is only
        /// read when travelOn is false.
        /// </summary>
        private void toggleSeaBridgeTravelForUnits(List<Transform> unitTransforms, bool travelOn, Vector3 finalPosition = default)
        {
            foreach (Transform unit in unitTransforms)
            {
                UnitRenderer unitRenderer = unit.GetComponent<UnitRenderer>();
                if (travelOn)
                {
                    unitRenderer.UnitAnimations.MoveEnd();
                    unitRenderer.EnableSeaBridgeTravel();
                } else
                {
                    unit.position = finalPosition;
                    unitRenderer.DisableSeaBridgeTravel();
                }
            }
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
