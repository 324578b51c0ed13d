/*
 * Turns the defending units of a combat toward their target, except in neutral force combats.
 * Neutral force defenders look at the given points in order, and other defenders look at the
 * attacker's area. Each target rotation goes into unitDesiredRotations, then one rotation routine
 * per unit is started, and this command waits RotationDelay seconds.
 */
using System.Collections;
using System.Collections.Generic;
using Canis.entities;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.match;
using solnerex.core.match.commands;
using IronCanis.data;
using IronCanis.match;
using Canis.utils.ids;
using iron.match.selection;
using UnityEngine;

namespace iron.match.commands {
	/// <summary>
	/// Animates the defending units of a battle to face the attacking army
	/// </summary>
	public class PositionCombatDefenders : IronMatchCommand {
		/// <summary>
		/// Keyed by transform, so a unit seen twice keeps only its last rotation.
		/// </summary>
		private Dictionary<Transform, Quaternion> unitDesiredRotations;
		private List<Vector3> forcedLookAt;

		private readonly CombatInfo combatInfo;

		private const float RotationDelay = 0.5f;

		public PositionCombatDefenders(CombatInfo combatInfo, List<Vector3> forcedLookAt) {
			this.combatInfo = combatInfo;
			this.unitDesiredRotations = new Dictionary<Transform, Quaternion>();
			this.forcedLookAt = forcedLookAt;
		}

		protected override IEnumerator execute() {
			var ironMatch = Finder.FindOrThrow<IronBaseMatch>();
			Canis.Match match = ironMatch.Match;

			if (this.combatInfo.IsNeutralForceCombat) {
				yield break;
			}

			EntityID attackingLocation = combatInfo.AttackingFromLocation;
			List<Entity> defenderEntities = combatInfo.DefendingUnits(match);

			IronEntities animationEntities = ironMatch.MatchData.AnimationEntities;

			Transform attackerAreaTransform = animationEntities.GetEntityTransform(attackingLocation);
			// With no transform for the attacking location, no unit is turned.
			if (attackerAreaTransform != null) {
				int forceIndex = 0;
				foreach (Entity defender in defenderEntities) {
					EntityComponent animDefender = ironMatch.MatchData.AnimationEntities[defender.EntityID];

					Vector3 lookAtPos;
					if (animDefender.GetAttribute(IronCanis.data.attributes.IronAttributes.IronType).Value == IronTypes.NeutralForce) {
						// Neutral forces beyond the number of supplied points get a random point
						// from the list.
						if (forceIndex >= forcedLookAt.Count) {
							lookAtPos = forcedLookAt[Random.Range(0, forcedLookAt.Count - 1)];
						} else {
							lookAtPos = forcedLookAt[forceIndex];
						}

						forceIndex++;
					} else {
						lookAtPos = attackerAreaTransform.position;
					}

					Transform undefinedTransform = animationEntities.GetEntityTransform(animDefender.EntityID);
					// The rotation's forward axis points from the target toward the unit.
					Quaternion lookAt =
						Quaternion.LookRotation(-(lookAtPos - undefinedTransform.position));
					this.unitDesiredRotations[undefinedTransform] = lookAt;
				}

				float rotationTime = 0.0f;
				foreach (KeyValuePair<Transform, Quaternion> kvp in this.unitDesiredRotations) {
					// Each rotation runs as its own command; the loop below only waits the same
					// 0.5 seconds those routines take.
					CommandUtil.Execute(rotateDefender(kvp.Key, kvp.Value));
				}

				while (rotationTime < RotationDelay) {
					rotationTime += Time.deltaTime;
					yield return null;
				}
			}
		}

		private IEnumerator rotateDefender(Transform unitTransform, Quaternion desiredRotation) {
			float time = 0.0f;

			while (time < RotationDelay) {
				// Each frame slerps from the current rotation with t = time / 0.5, so the motion
				// eases; at time 0.25 the unit covers half its remaining angle in that frame.
				unitTransform.rotation =
					Quaternion.Slerp(unitTransform.rotation, desiredRotation, Mathf.Clamp01(time / RotationDelay));
				time += Time.deltaTime;
				yield return null;
			}

		}

		public override bool Blocking => false;
	}
}
