/*
 * Root selection node for a reorder request: the player supplies an ordered list of entities for a
 * source, and that order is sent back. It has no follow-up node, so advancing only requires a
 * non-empty list. The response is built from the message, the source and the list.
 */
using System.Collections.Generic;
using Canis.utils.ids;
using solnerex.core.match.selection;
using IronCanis.networking.messages;
using Networking.selection.messages;

namespace iron.match.selection.nodes {
public class ReorderTargetsRequiredNode : RootSelection {
	private readonly ReorderTargetsRequired message;
	private readonly List<EntityID> orderedSelection;
	private EntityID sourceEntityID;

	public ReorderTargetsRequiredNode(ReorderTargetsRequired message, ISelectionNodeFactory factory)
	: base(message, factory) {
		this.message = message;
		orderedSelection = new List<EntityID>();
	}

	public override ISelectionNode NodeToAdvanceTo() {
		return null;
	}

	public List<List<EntityID>> TargetList => this.message.targetList;

	public override bool MayAdvance => this.orderedSelection.Count > 0;

	protected override bool hasClearableState => this.orderedSelection.Count > 0;

	protected override void clearState() {
		this.orderedSelection.Clear();
	}

	/// <summary>
	/// Replaces the whole list on each call and keeps the order exactly as given.
	/// </summary>
	public void SetSelection(EntityID sourceEntityID, IEnumerable<EntityID> selection) {
		this.sourceEntityID = sourceEntityID;
		this.orderedSelection.Clear();
		this.orderedSelection.AddRange(selection);
	}

	protected override object getResponseMessage(bool cancelled) {
		return new Networking.selection.messages.outgoing.ReorderTargets(this.message, this.sourceEntityID, this.orderedSelection);
	}

	protected override string GetKind() {
		return this.message.TargetType;
	}

	public override int Counter => this.message.Counter;
}

}
