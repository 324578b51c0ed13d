/*
 * Constrains and automates player choices in the current selection offer from attributes read off
 * a cartridge. Reload fills two kinds of state: Force values, which TryForce applies by selecting
 * and advancing the root itself, and Filter values, which the CheckValid overloads use to accept
 * or reject the player's picks. Stage one applies while the root is its own current node, stage
 * two once it has moved on to a child. CleanFilter returns every field to its empty sentinel,
 * which makes all three Has properties false.
 */
namespace solnerex.core.match.selection.filtering
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using Canis.utils.ids;
	using solnerex.core.data.composition;
	using iron.match;
	using iron.match.entities;
	using iron.match.selection;
	using iron.match.selection.nodes;
	using IronCanis.data.attributes;
	using UnityEngine;

	public class IronSelectionFilter : MonoBehaviour, ISelectionFilter
	{
		private List<EntityID> FilterStage1 = new List<EntityID>();
		private List<EntityID> FilterStage2 = new List<EntityID>();
		/// <summary>
		/// -10 means no integer filter, while ForceInt uses -1 for none.
		/// </summary>
		private int FilterInt = -10;
		private SelectionProvider selectionProvider;
		/// <summary>
		/// Re-read on each access, so a new offer from the provider changes the root every check
		/// uses.
		/// </summary>
		private ISelectionRoot selectionRoot { get { return this.selectionProvider.CurrentOffer; } }
		public bool FilterDone { get; private set; }
		public bool HasFilteredSelections 
		{ 
			get
			{
				// With no integer filter or force and the root moved on, stage two decides; with
				// the root still current, or no root at all, stage one decides; any integer filter
				// or force makes this true whenever a filter is loaded.
				bool hasFilter = !this.isClean && this.FilterInt <= -1 && this.ForceInt <= -1 && this.selectionRoot?.Current != this.selectionRoot;
				if (hasFilter)
					return this.FilterStage2.Count > 0 || (this.ForceStage2 != null && this.ForceStage2 != EntityID.Empty);
				else if (!this.isClean && this.FilterInt <= -1 && this.ForceInt <= -1)
					return this.FilterStage1.Count > 0 || (this.ForceStage1 != null && this.ForceStage1 != EntityID.Empty);

				return !this.isClean;
			}
		}
		public bool HasPannableFilters
		{
			get
			{
				// Like HasFilteredSelections, but integer filters and forces play no part.
				if (!this.isClean)
				{
					if (this.selectionRoot?.Current != this.selectionRoot)
						return this.FilterStage2.Count > 0 || (this.ForceStage2 != null && this.ForceStage2 != EntityID.Empty);
					else
						return this.FilterStage1.Count > 0 || (this.ForceStage1 != null && this.ForceStage1 != EntityID.Empty);
				}

				return false;
			}
		}
		public bool HasMultiFilteredSelections { get { return !this.isClean && this.FilterMany != null && !this.FilterMany.IsEmpty(); } }

		private void Start()
		{
			this.selectionProvider = Finder.FindOrThrow<SelectionProvider>();
		}

		public void Reload(AttributeDataComponent cartridge, ISelectionRoot root)
		{
			// Cleared first so the stage lists do not collect entries across reloads; isClean
			// turns false even if the cartridge sets nothing.
			this.CleanFilter();
			this.isClean = false;

			this.ForceStage1 = cartridge.GetAttribute<EntityID>(IronAttributes.ForceSelectionStepOne).Value ?? EntityID.Empty;
			this.ForceStage2 = cartridge.GetAttribute<EntityID>(IronAttributes.ForceSelectionStepTwo).Value ?? EntityID.Empty;
			this.ForceInt = cartridge.GetAttribute(IronAttributes.ForceIntChoice).Value ?? -1;
			this.ForceDone = cartridge.GetAttribute(IronAttributes.ForceDone).Value ?? false;

			var forceSelections = cartridge.GetAttribute<List<string>>(IronAttributes.ForceSelectionList).Value;
			this.ForceSelection = (forceSelections != null && !forceSelections.IsEmpty()) ? forceSelections : null;

			EntityID filterE = cartridge.GetAttribute<EntityID>(IronAttributes.FilterSelectionStepOne).Value;
			if (filterE != null && filterE != EntityID.Empty)
				this.FilterStage1.Add(filterE);

			filterE = cartridge.GetAttribute<EntityID>(IronAttributes.FilterSelectionStepTwo).Value;
			if (filterE != null && filterE != EntityID.Empty)
				this.FilterStage2.Add(filterE);

			int? filterInt = cartridge.GetAttribute(IronAttributes.FilterIntChoice).Value;
			// Missing or negative becomes -10: 2 stays 2, -1 becomes -10.
			this.FilterInt = (filterInt != null && filterInt.Value > -1) ? filterInt.Value : -10;

			this.FilterDone = cartridge.GetAttribute(IronAttributes.FilterDone).Value ?? false;

			var filterMany = cartridge.GetAttribute<EntityID[]>(IronAttributes.FilterManySelectionStepOne).Value;
			// Empty lists and arrays are stored as null, so later code only tests for null.
			this.FilterMany = (filterMany != null && !filterMany.IsEmpty()) ? filterMany : null;
		}

		/// <summary>
		/// Order matters because each forced pick advances the root, so each later pick lands on
		/// the node the previous advance left current: stage one entity, stage two entity, integer
		/// choice, then a forced reorder list. ForceDone then advances if the node allows it, else
		/// cancels, and only in that case wipes the filter.
		/// </summary>
		public void TryForce()
		{
			if (this.ForceStage1 != EntityID.Empty)
				this.ForceSelect(this.ForceStage1);

			if (this.ForceStage2 != EntityID.Empty)
				this.ForceSelect(this.ForceStage2);

			if (this.ForceInt > -1)
				this.ForceSelect(this.ForceInt);

			if (this.ForceSelection != null)
				this.parseAndSetForcedSelection(this.ForceSelection);

			if(this.ForceDone)
			{
				if(this.selectionRoot.Current.MayAdvance)
				{
					this.selectionRoot.Advance();
				}
				else if(this.selectionRoot.Current.MayCancel)
				{
					this.selectionRoot.Cancel();
				}

				this.CleanFilter();
			}
		}

		public bool CheckValid(IEnumerable<EntityID> selected, bool explicitly = false, ISelectionNode current = null, bool invokeFailFeedback = false)
		{
			// Once the filter is marked done, every check fails without logging or fail feedback.
			if (FilterDone)
				return false;

			// With a many-entity filter loaded, the counts must match exactly; without one, any
			// collection passes.
			if (FilterMany != null && selected?.Count() != FilterMany.Length)
				return false;

			// The as operator binds tighter than ??, so a passed node is used as given and only
			// the fallback is narrowed to ISelectEntities.
			var curStep = current ?? this.selectionRoot?.Current as ISelectEntities;
			bool isSuccess = true;
			// At stage one every FilterMany entity must appear in the selection: with [A, B]
			// loaded, [B, A] passes and [A, A] fails. With no FilterMany the loop condition
			// compares against null, is false, and the loop is skipped.
			if(curStep != null && curStep == this.selectionRoot)
			{
				for(int i = 0; i < FilterMany?.Length ; i++)
				{
					if(!selected.Contains(FilterMany[i]))
					{
						isSuccess = false;
						break;
					}
				}
			}

			if (isSuccess)
				postLog("[IronSelectionFilter] (Check) IEnumerable<EntityID> SUCCESS : " + selected);
			else
			{
				postLog("[IronSelectionFilter] (Check) IEnumerable<EntityID> FAIL : " + selected);
				this.CheckFailed(invokeFailFeedback);
			}

			return isSuccess;
		}

		public bool CheckValid(EntityID selected, bool explicitly = false, ISelectionNode current = null, bool invokeFailFeedback = false)
		{
			if (FilterDone)
				return false;

			var curStep = current ?? this.selectionRoot?.Current as ISelectEntities;
			var selectionIsGood = false;
			if(curStep != null && curStep == this.selectionRoot)
			{
				// At stage one a loaded FilterMany decides alone, returning before the log and
				// fail feedback.
				if(this.FilterMany != null && this.FilterMany.Length > 0)
					return this.FilterMany.Contains(selected);

				// && binds before ||: an empty stage list passes any entity unless explicitly is
				// set, in which case nothing passes; otherwise the entity must be listed.
				selectionIsGood = !explicitly && FilterStage1.Count == 0 || FilterStage1.Contains(selected);
			}
			else
				selectionIsGood = !explicitly && FilterStage2.Count == 0 || FilterStage2.Contains(selected);

			if (selectionIsGood)
				postLog("[IronSelectionFilter] (Check) EntityID SUCCESS : " + selected);
			else
			{
				postLog("[IronSelectionFilter] (Check) EntityID FAIL : " + selected + " S1: " + printList(FilterStage1) + " S2: " + printList(FilterStage2));
				this.CheckFailed(invokeFailFeedback);
			}

			return selectionIsGood;
		}

		public bool CheckValid(int selected, bool explicitly = false, ISelectionNode current = null, bool invokeFailFeedback = false)
		{
			// Fails once done, or when an integer filter is set or explicitly is true and the
			// value differs: with FilterInt 2 only 2 passes, and with no filter and explicitly
			// false any value passes.
			if (FilterDone || ((explicitly || FilterInt > -1) && FilterInt != selected))
			{
				postLog("[IronSelectionFilter] (Check) EntityID FAIL : " + selected + "  INT: " + FilterInt + " DONE: " + FilterDone);
				this.CheckFailed(invokeFailFeedback);
				return false;
			}

			postLog("[IronSelectionFilter] (Check) int SUCCESS : " + selected);
			return true;
		}

		public void CheckFailed(bool invokeFail)
		{
			postLog("[IronSelectionFilter] Check failed, this entity is filtered");
			if(invokeFail)
				this.FailFeedback?.Invoke();
		}

		public void ForceSelect(EntityID forceSelected)
		{
			var selectEntities = this.selectionRoot?.Current as ISelectEntities;
			// Only logs when the current node takes no entities or refuses this one.
			if (selectEntities != null && selectEntities.IsSelectable(forceSelected))
			{
				postLog("[IronSelectionFilter] (ForceSelect) EntityID : " + forceSelected);
				selectEntities.Select(forceSelected);
				this.selectionRoot.Advance();
			}
			else
				postLog(string.Format("[IronSelectionFilter](ForceSelect(int) selectionRoot.Current is NOT an ISelectEntities. -- {0}", this.selectionRoot.Current.GetType()));
		}

		public void ForceSelect(int forceSelected)
		{
			postLog("[IronSelectionFilter] (ForceSelect) int : " + forceSelected);
			var selectInt = this.selectionRoot?.Current as ISingleIntegerChoice;
			if (selectInt != null)
			{
				selectInt.Select(forceSelected);
				this.selectionRoot.Advance();
			}
			else
				postLog(string.Format("[IronSelectionFilter](ForceSelect(int) selectionRoot.Current is NOT an ISingleIntegerChoice. -- {0}", this.selectionRoot.Current.GetType()));
		}

		public EntityID GetFirstFiltered()
		{
			var selectEntities = this.selectionRoot?.Current as ISelectEntities;
			EntityID firstFiltered = null;

			// Prefers the first filter entry of the active stage, then its forced entity, which
			// may be EntityID.Empty.
			if (selectEntities != null && selectEntities == this.selectionRoot)
				firstFiltered = this.FilterStage1.Count > 0 ? this.FilterStage1[0] : this.ForceStage1;
			else
				firstFiltered = this.FilterStage2.Count > 0 ? this.FilterStage2[0] : this.ForceStage2;

			return firstFiltered;
		}

		private void parseAndSetForcedSelection(List<string> selectionStrings)
		{
			// Set whenever the list is non-empty, so TryForce goes on to advance or cancel after a
			// forced list, even when the node is not a reorder node and the list was ignored.
			this.ForceDone = selectionStrings.Count > 0;

			var current = this.selectionRoot.Current;
			if(current != null)
			{
				var reorderCurrent = current as ReorderTargetsRequiredNode;
				if(reorderCurrent != null)
				{
					var selection = selectionStrings.ConvertAll(delegate(string a) {return new EntityID(a); });
					// The strings become EntityIDs in list order and are set as the selection
					// under the playmat entity of the running match.
					reorderCurrent.SetSelection(Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities.Playmat.EntityID, selection);
				}
			}
		}

		public void CleanFilter()
		{
			this.ForceStage1 = EntityID.Empty;
			this.ForceStage2 = EntityID.Empty;
			this.FilterStage1.Clear();
			this.FilterStage2.Clear();
			this.FilterInt = -10;
			this.ForceInt = -1;
			this.ForceDone = false;
			this.FilterDone = false;
			this.isClean = true;
			this.FilterMany = null;
		}

		[SerializeField]
		private bool logging;
		private void postLog(string log)
		{
			if (this.logging)
				Debug.Log(log);
		}
		
		public string printList(List<EntityID> list)
		{
			string s = "[ ";
			foreach (EntityID e in list)
				s += ((TypedID)e)._ID + " ";
			s += " ]";

			return s;
		}

		/// <summary>
		/// True when no cartridge is loaded; Reload clears it and CleanFilter sets it.
		/// </summary>
		private bool isClean = true;

		private Canis.utils.ids.EntityID ForceStage1;
		private Canis.utils.ids.EntityID ForceStage2;
		private int ForceInt;
		private List<string> ForceSelection;

		private Canis.utils.ids.EntityID[] FilterMany;

		private bool ForceDone;

		/// <summary>
		/// Optional handler that CheckFailed invokes when a failed check asks for feedback.
		/// </summary>
		public System.Action FailFeedback;
	}
}
