/*
 * Works out up to four ground positions around an area's enemy defenders where arriving attackers
 * can stand, and tracks whether the area is the current combat zone. dirtyUpdate compares the
 * playmat's CombatInfo zone with this entity's ID; on entering combat it passes the positions of
 * occupied slots to a PositionCombatDefenders command and clears every slot. Any change of combat
 * state marks the positions stale. GetAvailableAttackPosition then rebuilds them lazily from the
 * enemy units' collider bounds and the mover's direction, and hands out the first free slot. start
 * must run first, because both methods use the attribute, unit renderer and slots that it fetches.
 */
using System.Collections.Generic;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.data;
using solnerex.core.data.composition;
using solnerex.core.match;
using iron.attributes;
using iron.match.commands;
using iron.match.components;
using iron.util;
using Canis.attributes;
using IronCanis.data;
using IronCanis.data.attributes;
using UnityEngine;

namespace iron.match.renderers.area
{
	public class AreaCombatRenderer : VersionedSubscriber<EntityComponent>
	{
		/// <summary>
		/// A slot's Position is in world space and lies on the y = 0 plane. Occupied stays true
		/// until dirtyUpdate clears the slot on entering combat.
		/// </summary>
		public class AttackerSlot
		{
			public Vector3 Position;
			public Quaternion CombatRotation;
			public bool Occupied;
			
			public void Clear()
			{
				Position = Vector3.zero;
				Occupied = false;
				CombatRotation = Quaternion.identity;
			}
		}
		
		private List<AttackerSlot> attackerSlots = new List<AttackerSlot>();
		private Bounds defendingUnitBounds;
		/// <summary>
		/// Starts true so that the first request builds the positions; it is set again on every
		/// combat state change.
		/// </summary>
		private bool needsNewPositions = true;
		private bool cachedIsInCombat;
		private AreaUnitRenderer areaUnitRenderer;
		private IronEntities ironEntities;
		private IAttribute<CombatInfo> combatInfoAttr = null;
		
		/// <summary>
		/// Angle in degrees about the up axis. Slots sit at +spread, -spread, +2·spread and
		/// -2·spread from the mover's direction, which with 30 gives 30, -30, 60 and -60.
		/// </summary>
		[SerializeField] private float spread = 30;

		protected override void start()
		{
			areaUnitRenderer = GetComponent<AreaUnitRenderer>();
			var ironMatch = Finder.FindOrThrow<IronBaseMatch>();
			ironEntities = ironMatch.MatchData.AnimationEntities;
			combatInfoAttr = ironEntities.Playmat.GetAttribute<CombatInfo>(IronAttributes.CombatInfo);

			initAttackerSlots();
		}

		private void initAttackerSlots()
		{
			const int slotCount = 4;
			// Four slots, matching the four indexed setAttackerSlot calls in
			// GetAvailableAttackPosition.
			attackerSlots = new List<AttackerSlot>(slotCount);
			for (int i = 0; i < slotCount; i++)
			{
				attackerSlots.Add(new AttackerSlot());
			}
		}

		protected override void dirtyUpdate()
		{
			// determine if this area is in combat.
			bool newIsInCombat = combatInfoAttr.Value != null && combatInfoAttr.Value.combatZone == model.EntityID;
			
			// Only transitions act. Leaving combat marks the positions stale but leaves the slots'
			// Occupied flags as they are.
			if (cachedIsInCombat != newIsInCombat)
			{
				cachedIsInCombat = newIsInCombat;
				if (newIsInCombat)
				{
					//slots that were occupied for movement are now for defense. re-assign them
					var defendingPositions = new List<Vector3>();
					foreach (var slot in attackerSlots)
					{
						if (slot.Occupied)
						{
							defendingPositions.Add(slot.Position);
						}
						// Free slots are cleared too, so all four are available again once the
						// positions are rebuilt.
						slot.Clear();
					}

					// The defending positions are gathered in slot order, so a list of two means
					// slots 0 and 1 were taken.
					solnerex.core.commands.CommandUtil.Execute(new PositionCombatDefenders(combatInfoAttr.Value, defendingPositions));
				}
				needsNewPositions = true;
			}
		}

		public AttackerSlot GetAvailableAttackPosition(EntityComponent movingEntity)
		{
			if (needsNewPositions)
			{
				Transform movingUnit = ironEntities.GetEntityTransform(movingEntity.EntityID);
				Transform defendingUnit = null;
				bool firstUnit = true;
				// Grows one bounds around the BoxColliders of unit children (ship, troop, raven,
				// commander) whose House differs from the mover's.
				foreach (var potentialDefender in this.model.Children)
				{
					if (isUnitType(potentialDefender))
					{
						defendingUnit = areaUnitRenderer.GetUnitTransform(potentialDefender);
						/*
						 * dont care about any unit transforms still moving.
						 * this check is to make sure we dont build bounds up from a unit that has not moved yet (we want only
						 * built up from slots that units have not moved to)
						 */
						if (defendingUnit == movingUnit)
						{
							continue;
						}

						/*
						 * dont care about bounds for the same faction. this case is caught above when a defender completes a move,
						 * but these units havent been updated through dirtyUpdate yet.
						 */
						bool isSameFaction = potentialDefender.GetAttribute<FamilyHouses?>(IronAttributes.House).Value ==
						                     movingEntity.GetAttribute<FamilyHouses?>(IronAttributes.House).Value;
						
						if (!isSameFaction)
						{
							BoxCollider unitCollider = defendingUnit.GetComponentInChildren<BoxCollider>();
							if (firstUnit)
							{
								// The first enemy replaces any bounds kept from an earlier
								// rebuild; encapsulating the same bounds again right after changes
								// nothing.
								defendingUnitBounds = unitCollider.bounds;
								firstUnit = false;
							}
							defendingUnitBounds.Encapsulate(unitCollider.bounds);
						}
					}
				}
				if (firstUnit)
				{
					// With no enemy unit, needsNewPositions stays true, so the next call tries
					// again.
					return null;
				}
				Vector3 boundsCenter = new Vector3(defendingUnitBounds.center.x, 0f, defendingUnitBounds.center.z);

				Vector3 defendeeToAttacker = movingUnit.position - boundsCenter;
				defendeeToAttacker.y = 0;
				
				// The radius is the horizontal half-diagonal of the bounds, at least 0.5. Extents
				// x 0.3 and z 0.4 give 0.5; extents 0.6 and 0.8 give 1.0.
				var distance = Mathf.Sqrt(Mathf.Pow(defendingUnitBounds.extents.x,2) + Mathf.Pow(defendingUnitBounds.extents.z,2));
				var distanceFromCenterToPositionOffset = Mathf.Max(0.5f,distance);

				Vector3 positionOffset = defendeeToAttacker.normalized * distanceFromCenterToPositionOffset;

				// Slot 0 at +spread and slot 1 at -spread lie closest to the mover's line of
				// approach, so the first-free search below hands those out first.
				setAttackerSlot(attackerSlots[0], boundsCenter + Quaternion.AngleAxis(spread, Vector3.up) * positionOffset, boundsCenter);
				setAttackerSlot(attackerSlots[1], boundsCenter + Quaternion.AngleAxis(-spread, Vector3.up) * positionOffset, boundsCenter);
				setAttackerSlot(attackerSlots[2], boundsCenter + Quaternion.AngleAxis(2 * spread, Vector3.up) * positionOffset, boundsCenter);
				setAttackerSlot(attackerSlots[3], boundsCenter + Quaternion.AngleAxis(-2 * spread, Vector3.up) * positionOffset, boundsCenter);
				// The positions then stay fixed until the combat state changes, even when later
				// movers come from other directions.
				needsNewPositions = false;
			}

			AttackerSlot availableSlot = null;
			// Marks and returns the first unoccupied slot in list order, or returns null when all
			// four are taken.
			foreach (var slot in attackerSlots)
			{
				if (!slot.Occupied)
				{
					availableSlot = slot;
					slot.Occupied = true;
					break;
				}
			}
			return availableSlot;
		}

		private void setAttackerSlot(AttackerSlot slot, Vector3 pos, Vector3 lookAt)
		{
			slot.Position = pos;
			// The forward vector is pos minus lookAt, so it points from the bounds center out
			// through the slot.
			slot.CombatRotation = Quaternion.LookRotation(-(lookAt - pos));
		}

		private bool isUnitType(EntityComponent entityComponent)
		{
			// A missing type is treated as NoIronType, which falls to the default case.
			var ironType = entityComponent.GetAttribute<IronTypes?>(IronAttributes.IronType).Value ?? IronTypes.NoIronType;
			switch (ironType)
			{
				case IronTypes.Ship:
				case IronTypes.Troop:
				case IronTypes.Raven:
				case IronTypes.Commander:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Editor-only drawing of the last built defender bounds, its center and a line to each
		/// slot.
		/// </summary>
		private void OnDrawGizmosSelected()
		{
			Gizmos.color = Color.yellow;
			Gizmos.DrawCube(defendingUnitBounds.center, defendingUnitBounds.extents * 2);
			Gizmos.color = Color.red;
			Gizmos.DrawSphere(defendingUnitBounds.center, 0.01f);

			foreach (var slot in attackerSlots)
			{
				Gizmos.color = Color.magenta;
				Gizmos.DrawCube(slot.Position + defendingUnitBounds.center, new Vector3(0.05f, 0.2f, 0.05f));
				Gizmos.color = Color.red;
				Gizmos.DrawLine(defendingUnitBounds.center, slot.Position);
			}
		}
	}
}
