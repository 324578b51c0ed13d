/*
 * Root selection node where the player picks one entity, and each entity leads to its own
 * follow-up target node. For each key in the message's target map, the constructor keeps the node
 * made from its first Selected target info that yields a TargetInfoNode; keys without one are not
 * selectable. Forced messages require a pick and forbid cancelling. With IgnoreFirst set, the node
 * picks and advances on its own when entered.
 */
using System.Collections.Generic;
using Canis.utils;
using Canis.utils.ids;
using solnerex.core;
using solnerex.core.match.selection;
using solnerex.core.match.selection.filtering;
using solnerex.core.match.selection.messages;
using iron.camera;
using Networking.selection.messages;
using Networking.selection.messages.outgoing;
using Networking.selection.targetinformation;
using TargetStrength = Networking.selection.TargetStrength;

namespace iron.match.selection.nodes {
	
public class SelectionWithTargetsRequiredNode : RootSelection , ISelectEntities, IIgnoreFirst {
	private readonly SelectionWithTargetsRequired message;
	private readonly Dictionary<EntityID, SelectionNode> selectionMap;
	private EntityID selection;
	public EntityID Selection => this.selection;

	public SelectionWithTargetsRequiredNode(SelectionWithTargetsRequired message, ISelectionNodeFactory factory) : base(message, factory) {
		this.message = message;
		this.selectionMap = new Dictionary<EntityID, SelectionNode>();
		foreach (var targetInformationPair in message.TargetMap) {
			foreach (TargetInformation information in targetInformationPair.Value) {
				if (information.Selected) {
					// Child nodes may cancel unless the message is both forced and set to ignore
					// the first step; the break keeps only the first usable node per key.
					if (factory.GetSelection(information, !message.Forced || !message.IgnoreFirst, this, this) is TargetInfoNode selectionNode) {
						this.selectionMap.Add(targetInformationPair.Key, selectionNode);
						break;
					}
				}
			}
		}
	}

	public ulong Version { get; private set; }

	/// <summary>
	/// Returns null with no selection, which MayAdvance permits only when the message is not
	/// forced.
	/// </summary>
	public override ISelectionNode NodeToAdvanceTo() {
		if (this.selection == null) {
			return null;
		}
		return this.selectionMap[this.selection];
	}

	public bool IgnoreFirst => this.message.IgnoreFirst;

	public override bool MayAdvance => !message.Forced || this.selection != null;
	public override bool MayCancel => !message.Forced;

	protected override bool hasClearableState => this.selection != null;

	protected override void clearState() {
		this.selection = null;
		this.Version++;
	}

	protected override void enter(bool fromCancel) {
		// When IgnoreFirst is set this node is skipped. On arrival it auto-picks the first selectable
		// key in TargetMap and advances. When returning by cancel it cancels again if allowed, so it does
		// not re-pick the same entry.
		if (IgnoreFirst) {
			if (fromCancel && MayCancel) {
				base.Cancel();
				
			} else {
				foreach (var kvp in message.TargetMap) {
					if (!this.selectionMap.ContainsKey(kvp.Key)) {
						continue;
					}
					selection = kvp.Key;
					Advance();
					break;
				}
			}
		} else if (Kind == "AssignOrders") {
			// For the AssignOrders kind, asks SelectionMessageCommand to try a cached selection.
			SelectionMessageCommand.TryCachedSelection();
		}
		
		// Panning runs on every entry, including after an auto-pick above.
		IronSelectionFilter filter = Finder.FindOrThrow<IronSelectionFilter>();
		if (filter.HasPannableFilters) {
			var firstFilter = filter.GetFirstFiltered();
			var firstTransform = Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities.GetEntityTransform(firstFilter);
			if (firstTransform != null) {
				Finder.FindOrThrow<CameraControlProvider>().PanToLocation(firstTransform.position);
			}
		}
	}

	/// <summary>
	/// Replaces any earlier pick, since this node holds a single selection.
	/// </summary>
	public void Select(EntityID entityID) {
		if (!IsSelectable(entityID)) {
			throw new System.InvalidOperationException($"EntityID {entityID} is not selectable!");
		}
		this.selection = entityID;
	}

	public void Unselect(EntityID entityID) {
		if (this.selection == entityID) {
			this.selection = null;
		}
	}

	/// <summary>
	/// The current selection and keys without a child node are never selectable.
	/// </summary>
	public bool IsSelectable(EntityID entityID, bool checkFilter = false, bool invokeFailFeedback = false) {		
		if (checkFilter && Finder.TryFind<ISelectionFilter>(out var filter) && !filter.CheckValid(entityID) ) {
			return false;
		}
		return this.selection != entityID && this.selectionMap.ContainsKey(entityID);
	}

	public bool IsSelected(EntityID entityID) {
		return this.selection != null && this.selection == entityID;
	}

	public IEnumerable<EntityID> ValidTargets() {
		return this.selectionMap.Keys;
	}

	public TargetStrength GetTargetStrength(EntityID entityID) {
		if (Finder.TryFind<ISelectionFilter>(out var filter) && filter.CheckValid(entityID, true)) {
			return TargetStrength.Strong;
		} else {
			// Without the filter's approval, a preference listed for the entity sets the strength;
			// an entity absent from TargetPreferences comes out Weak.
			if(this.message.TargetPreferences != null) {
				foreach (var (id, pref) in this.message.TargetPreferences) {
					if(id == entityID) {
						return TargetPreferenceConversion.PreferenceToStrength(pref);
					}
				}
			}
			return TargetStrength.Weak;
		}
	}

	/// <summary>
	/// The response carries the single selection, which is null if nothing was picked, together
	/// with getResponses().
	/// </summary>
	protected override object getResponseMessage(bool cancelled) {
		return new SelectionWithTargets(this.message, this.selection, this.getResponses());
	}

	protected override string GetKind() {
		return message.TargetType;
	}

	public override int Counter => this.message.Counter;
}
}
