/*
 * Target information node that also exposes the entities the message reveals, each with read-only
 * attributes, wrapped in a read-only dictionary.
 */
using Canis.attributes;
using Canis.utils;
using Canis.utils.ids;
using solnerex.core.match.selection;

using Networking.selection.targetinformation;
using System.Collections.Generic;

namespace iron.match.selection.nodes {
public class RevealEntityListTargetInformationNode : EntityListTargetInformationNode {
	public readonly ReadOnlyDictionary<EntityID, ReadOnlyAttributes> RevealedEntities;

	public RevealEntityListTargetInformationNode(RevealEntityListTargetInformation targetInformation, bool mayCancel, ISelectionRoot root, ISelectionNode parent, ISelectionNodeFactory factory)
	: base(targetInformation, mayCancel, root, parent, factory) {
		// A message without reveals gets an empty dictionary, so callers can look entries up
		// without a null check.
		if (targetInformation.RevealEntities != null) {
			this.RevealedEntities = new ReadOnlyDictionary<EntityID, ReadOnlyAttributes>(targetInformation.RevealEntities);
		} else {
			this.RevealedEntities = new ReadOnlyDictionary<EntityID, ReadOnlyAttributes>(new Dictionary<EntityID, ReadOnlyAttributes>());
		}
	}
}

}
