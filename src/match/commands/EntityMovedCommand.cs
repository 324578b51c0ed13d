/*
 * Animates a unit moving between map nodes, then records the move in the client's animation entity
 * tree. For unit types it resolves the source and destination area indices and picks a world
 * position: an attack slot, or an area anchor near the selection point or the area's unit anchor.
 * It then pans the camera if needed, turns the unit, and slides it there with the camera
 * following. Finally it turns the unit to its resting facing and moves it between areas. Every
 * path ends by adding the entity as a child of the destination.
 */
using System;
using System.Collections;
using System.Linq;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.data.composition;
using solnerex.core.match;
using solnerex.core.match.commands;
using iron.camera;
using iron.match.animation;
using iron.match.entities;
using iron.match.renderers;
using iron.match.renderers.area;
using iron.match.renderers.unit;
using iron.match.selection;
using IronCanis.data;
using IronCanis.data.attributes;
using UnityEngine;

namespace iron.match.commands
{
    public class EntityMovedCommand : IronMatchCommand
    {
        public Canis.messages.EntityMoved Message => message;

        private readonly Canis.messages.EntityMoved message;

        /// <summary>
        /// Starts true so the queue treats the move as blocking while it animates. It is cleared
        /// once the unit has arrived or the camera pan to the area has ended.
        /// </summary>
        private bool blocking = true;
        public override bool Blocking => blocking;

		[MessageCommandConstructor(IsOverride = true)]
		public EntityMovedCommand(Canis.messages.EntityMoved message) { this.message = message; }

		protected override IEnumerator execute() {	
			var match = Finder.FindOrThrow<IronBaseMatch>();
			var matchData = match.MatchData;

			var movingEntity = matchData.AnimationEntities[message.EntityID];
            // Entities without an IronType fall back to None, which isUnit rejects, so they skip
            // straight to re-parenting.
            var movingEntityType = movingEntity.GetAttribute(IronAttributes.IronType).Value
                                   ?? IronTypes.None;
			
            var destination = matchData.AnimationEntities[message.DestinationID];
			var areaEntities = Finder.FindOrThrow<AreaEntities>();
			var cameraControl = Finder.FindOrThrow<CameraControlProvider>();

            if (isUnit(movingEntityType)) {

                var unitTransform = areaEntities.GetUnitTransform(movingEntity);
                // A missing Index attribute reads as None, which triggers the fallback lookup one
                // level higher below.
                var sourceIndex = movingEntity.Parent.GetAttribute(IronAttributes.Index).Value
                                  ?? IronNodeIndex.None;
                //If source is not an area move the index is from two nodes up (Playmat -> Realm -> AreaHolder), not one 
                if (sourceIndex == IronNodeIndex.None) {
                    sourceIndex = movingEntity.Parent.Parent.GetAttribute(IronAttributes.Index).Value
                                  ?? IronNodeIndex.None;;
                }

                var destinationIndex = destination.GetAttribute(IronAttributes.Index).Value
                                       ?? IronNodeIndex.None;
                //If destination is not an area move the index is from two nodes up (Playmat -> Realm -> AreaHolder), not one 
                if (destinationIndex == IronNodeIndex.None) {
                    destinationIndex = destination.Parent.GetAttribute(IronAttributes.Index).Value
                                       ?? IronNodeIndex.None;
                }

                // Null when the unit has no transform in the scene. In that case the camera only
                // pans to the destination area.
                var unitAnimations = unitTransform?.GetComponent<UnitRenderer>().UnitAnimations;

                // When neither the destination nor its parent has an index, no move is animated.
                // The unit is only removed from its source area, passing true, whereas a normal
                // move between areas passes false.
                if (destinationIndex != IronNodeIndex.None) {
                    Vector3 finalDestination;
                    // A position stored as SelectionInputPoint metadata takes priority. Otherwise
                    // the destination area's unit anchor position is used.
                    if (Finder.FindOrThrow<SelectionProvider>().TryGetMetadata("SelectionInputPoint", out var data)) {
                        finalDestination = ((Vector3) data);
                    } else {
                        finalDestination = areaEntities.GetAreaUnitAnchorTransform(destinationIndex).position;
                    }

                    blocking = true; // reiterate that it WILL be blocking if we get this far..
                    if(unitTransform != null)
                    {
                        Vector3 destPos = Vector3.zero;
                        AreaCombatRenderer.AttackerSlot attackSlot = null;

                        var areaEntity = areaEntities.GetAreaEntity(destinationIndex);
                        var movingEntityHouse = movingEntity.GetAttribute(IronAttributes.House).Value.Value;
                        // Counts as enemy any child of the destination whose type is a unit type
                        // or Defended and whose House differs from the mover's House.
                        var hasEnemyForces = destination.Children.Any(child =>
                            new[] { IronTypes.FOOTMAN, IronTypes.KNIGHT, IronTypes.SHIP, IronTypes.SIEGE_ENGINE, IronTypes.Defended }
                                .Contains(child.GetAttribute(IronAttributes.IronType).Value.Value) &&
                            child.GetAttribute(IronAttributes.House).Value.Value != movingEntityHouse);

                        var combatInfo = Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities.Playmat
                            .GetAttribute(IronAttributes.CombatInfo);

                        // An attack slot is sought only when enemies are present and combat is
                        // absent or not in defender selection. With no free slot, or no attack,
                        // the unit goes to an anchor computed from finalDestination.
                        if (hasEnemyForces &&
                            (combatInfo.Value == null || combatInfo.Value.combatPhase != CombatPhases.DefenderSelection ))
                        {
                            attackSlot = areaEntity.AreaCombatRenderer.GetAvailableAttackPosition(movingEntity);
                            if (attackSlot == null) {
                                destPos = areaEntities.GetAnchorForUnit(destinationIndex, movingEntity, finalDestination);
                            } else {
                                destPos = attackSlot.Position;
                            }
                        } else {
                            destPos = areaEntities.GetAnchorForUnit(destinationIndex, movingEntity, finalDestination);
                        }
                        
                        // Off-screen units get a camera pan first, and the coroutine waits frame
                        // by frame until panning stops so the move is visible.
                        if (!cameraControl.IsInCamera(unitTransform)) {
                            cameraControl.PanToLocation(unitTransform.position);
                            while (cameraControl.Panning) {
                                yield return null;
                            }
                        }

                        var destinationPos = destPos;

                        // Turns toward the negated direction to the target over 0.5 seconds. Slerp
                        // starts from the rotation re-read each frame, so the turn eases out
                        // instead of running at constant speed.
                        var finalRotation = Quaternion.LookRotation(-(destinationPos - unitTransform.position));
                        var rotationDelay = 0.5f;
                        var rotationTime = 0f;
                        while (rotationTime < rotationDelay) {
                            unitTransform.rotation = Quaternion.Slerp(unitTransform.rotation, finalRotation, Mathf.Clamp01(rotationTime/rotationDelay));
                            rotationTime += Time.deltaTime;
                            yield return null;
                        }
                        
                        unitAnimations.MoveStart();
                        // Each frame the lerp fraction is 2.5 times deltaTime divided by the
                        // remaining distance, moving about 2.5 units per second. For example, 10
                        // units away at a deltaTime of 0.02 gives t = 0.005, a step of 0.05. When
                        // the remaining distance drops below one step, t exceeds 1, Lerp clamps
                        // it, and the position lands exactly on destPos, ending the loop.
                        float distance = Vector3.Distance(unitTransform.position, destPos);
                        float moveSpeed = 2.5f;
                        cameraControl.FollowTarget(unitTransform);
                        while (unitTransform.position != destPos) {
                            unitTransform.position = Vector3.Lerp(unitTransform.position, destPos, moveSpeed * Time.deltaTime / distance);
                            distance = Vector3.Distance(unitTransform.position, destPos);
                            yield return null;
                        }
                        cameraControl.UnfollowTarget();
                        if (unitAnimations != null)
                        {
                            unitAnimations.MoveEnd();
                        }

                        var startRotation = unitTransform.localRotation;

                        // The resting facing is the attack slot's combat rotation when a slot was
                        // taken; otherwise it is the area's rotation for this unit.
                        finalRotation = attackSlot?.CombatRotation ??
                                        areaEntities.GetUnitRotationForArea(movingEntity);

                        var rotateAmount = finalRotation.eulerAngles.y - startRotation.eulerAngles.y;

                        // The turn duration scales with the yaw difference. A 90 degree turn takes
                        // 90 / 180 / 4 = 0.125 seconds, and a zero difference skips the loop.
                        // Math.Abs drops the sign.
                        rotationDelay = Math.Abs(rotateAmount) / 180f / 4f;
                        rotationTime = 0f;
                        while (rotationTime < rotationDelay) {
                            rotationTime += Time.deltaTime;
                            unitTransform.localRotation =
                                Quaternion.Slerp(startRotation, finalRotation,
                                    Mathf.Clamp01(rotationTime / rotationDelay));
                            yield return null;
                        }

                        // Area membership changes only when the move crosses areas. The existing
                        // transform is handed to the destination area rather than recreated.
                        if (sourceIndex != destinationIndex) {
                            areaEntities.RemoveUnitFromArea(sourceIndex, movingEntity, false);
                            areaEntities.AddUnitToArea(destinationIndex, movingEntity, unitTransform);
                        }
                    } else {
                        cameraControl.PanToLocation(areaEntities.GetAreaTransform(destinationIndex).position);
                        while (cameraControl.Panning) {
                            yield return null;
                        }
                    }
                    // Reached after either animated branch. The remaining step only re-parents the
                    // entity.
                    blocking = false;
                    
                } else {
                    areaEntities.RemoveUnitFromArea(sourceIndex, movingEntity, true);
                }
            }

			//Update the animation chain for this client
			destination.AddChild(movingEntity, message.PositionInParent);
		}

		private bool isUnitKilled(string entityDestination) {
			// Returns true only for these four exact pool names; any other string gives false.
			if(entityDestination == "FootmanPool" || entityDestination == "KnightPool" || entityDestination == "ShipPool" || entityDestination == "SiegeEnginePool")
            {
				return true;
            }
			return false;
		}

        /// <summary>
        /// Only the four unit types qualify. Defended and None do not, so those entities are
        /// re-parented without animation.
        /// </summary>
        private static bool isUnit(IronTypes ironType) {
            return ironType == IronTypes.FOOTMAN ||
                   ironType == IronTypes.KNIGHT ||
                   ironType == IronTypes.SHIP ||
                   ironType == IronTypes.SIEGE_ENGINE;
        }
    }
}
