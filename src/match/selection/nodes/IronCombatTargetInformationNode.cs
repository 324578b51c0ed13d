/*
 * Extends list-based picking by recording the entity chosen once the selection is satisfied, and
 * exposes the combat info map keyed by entity.
 */
using System.Collections.Generic;
using Canis.utils.ids;
using solnerex.core.match.selection;
using IronCanis.match.targetInformation;
using Networking.selection.targetresponse;


namespace iron.match.selection.nodes {
    public class IronCombatTargetInformationNode : EntityListTargetInformationNode {
        
        private readonly IronCombatTargetInformation targetInformation;
        
        public EntityID Target { get; private set; }
        public Dictionary<EntityID, VisualCombatInfo> VisualCombatTargets => targetInformation.combatMap;
        
        public IronCombatTargetInformationNode(IronCombatTargetInformation targetInformation, bool mayCancel, ISelectionRoot root, ISelectionNode parent, ISelectionNodeFactory factory) : base(targetInformation, mayCancel, root, parent, factory) {
            this.targetInformation = targetInformation;
        }

        /// <summary>
        /// A recorded target alone counts as clearable state.
        /// </summary>
        protected override bool hasClearableState => base.hasClearableState || Target != null;

        protected override void clearState() {
            base.clearState();
            Target = null;
        }

        public override void Select(EntityID entityID) {
            base.Select(entityID);

            // Checked after base.Select, so every pick made while satisfied overwrites Target.
            // Under Selected and Forced with MinimumToSelect 2, the second pick becomes Target.
            if (satisfied) {
                Target = entityID;
            }
        }
    }
}
