/*
 * Holds per-unit data for one mobile move-selection slot: the entity, its unit type, and a
 * selected flag read live from the node.
 */
using Canis.utils.ids;
using IronCanis.data;
using iron.match.selection.nodes;
using solnerex.core.data.composition;

namespace iron.match.selection.mobile {
	public class MobileUnitSelectionDataComponent : VersionedDataComponent {
		private EntityID id { get; }

		private MoveSelectionRequiredNode node { get; }

		public IronTypes UnitType { get; }

		public MobileUnitSelectionDataComponent(EntityID id, MoveSelectionRequiredNode node, IronTypes unitType) {
			this.id = id;
			this.node = node;
			UnitType = unitType;

			markDirty();
		}

		public bool IsSelected() {
			return node.IsSelected(id);
		}

		/// <summary>
		/// Forwards the node's Version, so every slot of one node reports a new version when its
		/// selection changes.
		/// </summary>
		public override ulong Version => node.Version;
	}
}
