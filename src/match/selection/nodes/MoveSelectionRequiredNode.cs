/*
 * Root selection node for a move request: the player picks a set of units, and the node finds the
 * follow-up target node recorded for exactly that set. The constructor builds the selectable list
 * and a set-keyed map from the message's target map, and it spots a cancel entity. Select and
 * Unselect bump Version when they change the selection, and MobileUnitSelectionDataComponent
 * forwards that as its own version. Once a target node has been chosen, the response names a
 * destination taken from it.
 */
using System.Collections.Generic;
using System.Linq;

using Canis.utils;
using Canis.utils.ids;
using Canis.utils.localization;

using solnerex.core;
using solnerex.core.data.composition;
using solnerex.core.data.composition.parsing;
using solnerex.core.match;
using solnerex.core.match.selection;
using solnerex.core.match.selection.filtering;

using iron.camera;
using iron.match;
using iron.match.entities;
using iron.match.selection.hinting;
using iron.match.selection.nodes;

using IronCanis.data;
using IronCanis.data.attributes;
using IronCanis.networking.messages;
using IronCanis.networking.messages.outgoing;

using Networking.selection;
using Networking.selection.messages;

namespace iron.match.selection.nodes {
public class MoveSelectionRequiredNode : RootSelection, ISelectEntities {
	private readonly MoveSelectionRequired message;
	private readonly IronEntities ironEntities;

	/// <summary>
	/// Keyed by set with a set comparer, so selection order doesn't matter: picking B then A finds
	/// the entry for {A, B}.
	/// </summary>
	private readonly Dictionary<HashSet<EntityID>, EntityListTargetInformationNode> selectionMap;
	private readonly List<EntityID> selectedEntities, selectableEntities;

	private bool mayCancel;
	public override bool MayCancel => this.mayCancel;
	private EntityID cancelEntity;

	private EntityListTargetInformationNode selectedTargetNode;

	public LocalizableText InvalidLoc => this.message?.IsInvalidLoc;

	public MoveSelectionRequiredNode(MoveSelectionRequired message, ISelectionNodeFactory factory) : base(message, factory) {
		this.message = message;

		this.ironEntities = Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities;

		this.selectionMap = new Dictionary<HashSet<EntityID>, EntityListTargetInformationNode>(HashSet<EntityID>.CreateSetComparer());
		this.selectedEntities = new List<EntityID>();
		this.selectableEntities = new List<EntityID>();

		foreach (MoveKey moveKey in message.TargetMap) {
			// Only target info marked Selected contributes units or map entries.
			if (moveKey.targetInfo.Selected) {
				HashSet<EntityID> unitsToMove = new HashSet<EntityID>(moveKey.entityIds);
				if(factory.GetSelection(moveKey.targetInfo, true, this, this) is EntityListTargetInformationNode selectionNode) {
					this.selectionMap[unitsToMove] = selectionNode;
				}

				foreach (EntityID id  in moveKey.entityIds) {
					if (!this.selectableEntities.Contains(id)) {
						this.selectableEntities.Add(id);
					}
					// The first entity named CancelEntity becomes cancelEntity and turns on
					// MayCancel; later ones are ignored.
					if (!this.mayCancel) { 
						this.mayCancel = ironEntities[id].EntityName == "CancelEntity";
						if (this.mayCancel) {
							this.cancelEntity = id;
						}
					}
				}
			}
		}
	}

	public bool IsEmpty() {
		return this.selectedEntities.Count == 0;
	}

	protected override void enter(bool fromCancel) {
		IronSelectionFilter filter = Finder.FindOrThrow<IronSelectionFilter>();
		// Pans the camera to the first filtered entity; FindOrThrow throws if no
		// IronSelectionFilter exists.
		if (filter.HasPannableFilters) {
			var firstFilter = filter.GetFirstFiltered();
			var firstTransform = Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities.GetEntityTransform(firstFilter);
			if (firstTransform != null) {
				Finder.FindOrThrow<CameraControlProvider>().PanToLocation(firstTransform.position);
			}
		}
	}

	/// <summary>
	/// Stores the chosen target node for getResponseMessage. The indexer throws
	/// KeyNotFoundException for a set with no entry, which the non-filter MayAdvance path checks
	/// first.
	/// </summary>
	public override ISelectionNode NodeToAdvanceTo() {
		if (this.selectedEntities.Count > 0) {
			var set = new HashSet<EntityID>(this.selectedEntities);
			this.selectedTargetNode = this.selectionMap[set];
			return this.selectedTargetNode;
		}
		return null;
	}

	public override bool MayAdvance {
		get {
			// With multi-filtered selections the filter decides; otherwise the exact selected set
			// must be a map key.
			if (Finder.TryFind(out IronSelectionFilter filter) && filter.HasMultiFilteredSelections) {
				return filter.CheckValid(this.selectedEntities);
			} else {
				return this.selectedEntities.Count > 0 && this.selectionMap.ContainsKey(new HashSet<EntityID>(this.selectedEntities));
			}
		}
	}

	protected override bool hasClearableState => this.selectedEntities.Count > 0 || this.selectedTargetNode != null;

	protected override void clearState() {
		this.selectedEntities.Clear();
		this.selectedTargetNode = null;
		this.Version++;
	}
	protected override object getResponseMessage(bool cancelled) {
		EntityID end = null;
		MoveChoice moveChoice = null;

		// The destination is the first selected entity for an autopick target, or the combat
		// node's target for a combat node. Any other case gives no destination, and the response
		// then carries a null MoveChoice.
		if (this.selectedTargetNode != null) {
			if (this.selectedTargetNode.Kind == "MarchResolutionAutopick") {
				end = this.selectedEntities.First();
			} else if (this.selectedTargetNode is IronCombatTargetInformationNode combatNode) {
				end = combatNode.Target;
			}
		}

		if (end != null) {
			moveChoice = new MoveChoice() {
				destination = end,
				unitsToMove = this.selectedEntities
			};
		}

		return new MoveSelection(this.message.GameID, moveChoice, this.message.Counter);
	}

	public void SelectCancelEntity() {
		this.Select(this.cancelEntity);
	}

	public ulong Version { get; private set; }

	/// <summary>
	/// Throws for an entity that isn't selectable or is already selected.
	/// </summary>
	public void Select(EntityID entityID) {
		if (!IsSelectable(entityID)) {
			throw new System.InvalidOperationException($"EntityID {entityID} is not selectable!");
		}
		var ironType = this.ironEntities[entityID].GetAttribute<IronTypes?>(IronAttributes.IronType).Value ?? IronTypes.INVALID;
		// Only entities whose type value is 7 to 10 or 13, or the cancel entity, are added. Any
		// other selectable entity is accepted without changing the selection or Version.
		var removeFromSelection =
			isValidSelectionType(ironType) || entityID == this.cancelEntity;
		// For those unit types, clears the gesture hint found under the unit's transform in the
		// area.
		if (isValidSelectionType(ironType))
		{
			var entityComp = Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities[entityID];
			var mobileGesture =
				Finder.FindOrThrow<AreaEntities>().GetUnitTransform(entityComp)?
					.GetComponentInChildren<Gesturable>();
			mobileGesture?.ClearGesture();
		}
		if (removeFromSelection) {
			this.selectedEntities.Add(entityID);
			this.Version++;
		}
	}

	public void Unselect(EntityID entityID) {
		if (this.selectedEntities.Contains(entityID) && this.selectedEntities.Remove(entityID)) {
			this.Version++;
		}
	}

	public bool IsSelectable(EntityID entityID, bool checkFilter = false, bool invokeFailFeedback = false) {
		if (checkFilter && Finder.TryFind<ISelectionFilter>(out var filter) && !filter.CheckValid(entityID)) {
			return false;
		}
		// Entities in the offer that are not yet selected; with checkFilter, the filter must also
		// accept the entity.
		return this.selectableEntities.Contains(entityID) && !this.selectedEntities.Contains(entityID);
	}

	public bool IsSelected(EntityID entityID) {
		return this.selectedEntities.Contains(entityID);
	}

	public TargetStrength GetTargetStrength(EntityID entityID) {
		// Strong when a filter exists and CheckValid with true accepts the entity, otherwise Weak.
		if (Finder.TryFind<ISelectionFilter>(out var filter) && filter.CheckValid(entityID, true)) {
			return TargetStrength.Strong;
		} else {
			return TargetStrength.Weak;
		}
	}

	public IEnumerable<EntityID> ValidTargets() {
		return this.selectableEntities;
	}

	protected override string GetKind() {
		return message.TargetType;
	}

	private bool isValidSelectionType(IronTypes ironType)
	{
		if ((int)ironType >= 7 && (int)ironType <= 10)
		{
			return true;
		}

		if ((int)ironType == 13)
		{
			return true;
		}

		return false;
	}

	public override int Counter => this.message.Counter;
}

}
