/*
 * Plays a power-change effect on an area or port. The entity's node index picks a port or area FX
 * anchor, and a PowerChangeRenderer is spawned there from the HouseControl flavor when
 * leftPowerInArea is set, otherwise from PowerChange. An increase only starts its animation; a
 * decrease waits for the animator's layer 0 state to finish and then destroys the effect.
 */
using System.Collections;
using solnerex.core;
using solnerex.core.prefabs.implementations.byflavor;
using IronCanis.data;
using Canis.utils.ids;
using iron.match.entities;
using iron.match.renderers.area;
using iron.match.selection;
using iron.prefabs;
using UnityEngine;

namespace iron.match.commands {
	public class PlayPowerChangeFXCommand : IronMatchCommand {
		private readonly EntityID areaEntityId;
		private readonly bool powerIncreased;
		private readonly bool leftPowerInArea;

		public PlayPowerChangeFXCommand(EntityID areaEntityId, bool powerIncreased, bool leftPowerInArea = false) {
			this.areaEntityId = areaEntityId;
			this.powerIncreased = powerIncreased;
			this.leftPowerInArea = leftPowerInArea;
		}

		protected override IEnumerator execute() {
			var entities = Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities;
			var areaEntities = Finder.FindOrThrow<AreaEntities>();
			var entity = entities[this.areaEntityId];
			// An entity with no area index falls back to IronNodeIndex.Invalid, which is passed to
			// the anchor lookup unchanged.
			var index = SelectionUtil.GetEntityAreaNodeIndex(entity) ?? IronNodeIndex.Invalid;
			var ironType = entity.GetAttribute(IronCanis.data.attributes.IronAttributes.IronType).Value;

			Transform fxAnchor = null;
			if (ironType == IronTypes.Port) {
				fxAnchor = areaEntities.GetPortPowerFXAnchor(index);
			} else {
				fxAnchor = areaEntities.GetAreaPowerFXAnchor(index);
			}

			var lookup = Finder.FindOrThrow<EffectLookup>();
			var flavor = this.leftPowerInArea ? "HouseControl" : "PowerChange";
			var prefabFlavorContext = new PrefabFlavorContext().WithFlavors(flavor);

			var powerChangeRenderer = lookup.GetAndInstantiateEffectWithComponent<PowerChangeRenderer>(prefabFlavorContext, fxAnchor);
			if (this.powerIncreased) {
				powerChangeRenderer.PowerIncreased();
			} else {
				powerChangeRenderer.PowerDecreased();

				// Wait for animation end to destroy gameobject
				var animator = powerChangeRenderer.GetComponent<Animator>();
				// normalizedTime reaches 1 when the current state has played once through.
				while (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1) {
					yield return null;
				}
				UnityEngine.Object.Destroy(powerChangeRenderer.gameObject);
			}
		}

		public override bool Blocking => true;
	}
}
