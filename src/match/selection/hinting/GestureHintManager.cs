/*
 * Tracks gesture hints by key and shows or clears them in two groups. Gesturables with a key
 * register themselves, and ShowGesture by key fans out to every one registered under it. Each
 * shown hint goes into either the plain active list or the selection-driven list. Clear,
 * ClearSelection and ClearAll walk those lists to remove hints, so a hint shown in one group stays
 * up when the other group is cleared.
 */
using System;

using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace iron.match.selection.hinting {
	public class GestureHintManager : MonoBehaviour {
		private List<Gesturable> activeGestures = new List<Gesturable>();
		private List<Gesturable> selectionGestures = new List<Gesturable>();
		private Dictionary<GestureKey, HashSet<Gesturable>> registeredGesturables = new Dictionary<GestureKey, HashSet<Gesturable>>();

		/// <summary>
		/// Returns null, not an empty sequence, for a key with no registrations.
		/// </summary>
		public IEnumerable<Gesturable> GetGesturablesForKey(GestureKey key) {
			registeredGesturables.TryGetValue(key, out HashSet<Gesturable> gesturables);

			return gesturables;
		}

		/// <summary>
		/// Searches only the plain active list; selection-driven hints are not found here.
		/// </summary>
		public Gesturable GetActiveGestureForKey(GestureKey key) {
			foreach (var gesturable in this.activeGestures) {
				if(gesturable.Key == key) {
					return gesturable;
				}
			}

			return null;
		}

		public bool IsShowingSelectionGesture(GestureKey key) {
			return this.selectionGestures.Select(g => g.Key).Contains(key);
		}

		/// <summary>
		/// Each key holds a HashSet, so registering the same gesturable twice under one key keeps
		/// one entry.
		/// </summary>
		public void RegisterGesture(GestureKey key, Gesturable gesturable) {
			if(registeredGesturables.TryGetValue(key, out var gesturables)) {
				gesturables.Add(gesturable);
				return;
			} 

			registeredGesturables.Add(key, new HashSet<Gesturable>() { gesturable });
		}

		public void ShowGesture(GestureKey key, bool selectionDriven = false, Vector2 offset = default) {
			if (registeredGesturables.TryGetValue(key, out var gesturables)) {
				foreach (var gesturable in gesturables) {
					ShowGesture(gesturable, selectionDriven, offset);
				}

			}
		}

		/// <summary>
		/// The list check makes a repeat call for a hint already shown in that group do nothing,
		/// offset included.
		/// </summary>
		public void ShowGesture(Gesturable gesturable, bool selectionDriven = false, Vector2 offset = default) {
			if (selectionDriven) {
				if(!this.selectionGestures.Contains(gesturable)) {
					gesturable.DisplayGesture(offset);
					this.selectionGestures.Add(gesturable);
				}
			} else {
				if (!this.activeGestures.Contains(gesturable)) {
					gesturable.DisplayGesture(offset);
					this.activeGestures.Add(gesturable);
				} 
			}
		}

		public void Clear() {
			foreach (var gesture in activeGestures) {
				gesture?.ClearGesture();
			}
			
			this.activeGestures.Clear();
		}

		public void ClearSelection() {
			foreach (var gesture in selectionGestures) {
				gesture?.ClearGesture();
			}

			this.selectionGestures.Clear();
		}

		public void ClearAll() {
			this.Clear();
			this.ClearSelection();
		}
	}

}
