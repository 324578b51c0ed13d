/*
 * Draws one army widget per slot that the player's current supply level allows, and fills each
 * widget with one of the player's armies. Slot sizes come from the parent entity's SupplyData
 * entry for the clamped supply value, and armies come from SelectionUtil. Both lists are sorted
 * ascending and paired from the largest end. Widgets are created or destroyed to match the slot
 * count. Redraws follow both the supply attribute and the selection provider's offer version.
 */
using System.Collections.Generic;
using IronCanis.match;
using System;
using System.Linq;
using solnerex.core.match;
using Canis.attributes;
using UnityEngine;
using iron.match.selection;
using IronCanis.data.attributes;

namespace iron.match.renderers.player
{
	public class PlayerArmiesRenderer : VersionedSubscriber<EntityComponent>
	{
		[SerializeField] PlayerArmyRenderer armyRendererPefab;
		readonly List<PlayerArmyRenderer> instantiatedRenderers = new List<PlayerArmyRenderer>();

		EntityComponent player;
		IAttribute<int?> supplyAttribute;
		SelectionProvider selectionProvider;

		protected override void modelChanged()
		{
			base.modelChanged();
			this.player = model;
			supplyAttribute = player.GetAttribute(IronAttributes.Supply);
			selectionProvider = solnerex.core.Finder.FindOrThrow<SelectionProvider>();
		}

		protected override void dirtyUpdate()
		{
			List<int> availableCounts = SelectionUtil.GetArmySizes(player);
			availableCounts.Sort();
			Dictionary<int, List<int>> supplyData = player.Parent.GetAttribute<Dictionary<int, List<int>>>(IronAttributes.SupplyData).Value;
			// Clamping assumes SupplyData keys run from 0 to Count-1; for example, supply 9 with
			// seven entries reads key 6.
			int supplyAtr = Mathf.Clamp(supplyAttribute.Value ?? 0, 0, supplyData.Count - 1);
			// Copied so the sort does not reorder the list stored in the attribute.
			List<int> neededCounts = new List<int>(supplyData[supplyAtr]);
			neededCounts.Sort();

			while (instantiatedRenderers.Count != neededCounts.Count)
			{
				if (instantiatedRenderers.Count > neededCounts.Count)
				{
					Destroy(instantiatedRenderers[instantiatedRenderers.Count-1].gameObject);
					instantiatedRenderers.RemoveAt(instantiatedRenderers.Count-1);
				}
				else
				{
					instantiatedRenderers.Add(Instantiate(armyRendererPefab, transform, false));
				}
			}

			int armyDifference = 0;
			// With more armies than slots, the smallest armies are dropped: armies [2,3,4,4]
			// against slots [2,3,4] pair 3 with 2, 4 with 3 and 4 with 4.
			if (availableCounts.Count > neededCounts.Count)
			{
				armyDifference = availableCounts.Count - neededCounts.Count;
				for (int i = 0; i < instantiatedRenderers.Count; i++)
				{
					int availableIndex = i + armyDifference;
					instantiatedRenderers[i].SetArmyState(availableIndex < availableCounts.Count ? availableCounts[availableIndex]:0, neededCounts[i]);
				}
			}
			else
			{
				//start right-most and EXTEND left
				int availableIndex = availableCounts.Count - 1;//start far right
				// Otherwise the leftmost slots get 0: armies [3] against slots [2,2,4] pair 3 with
				// 4, then 0 with each 2.
				for (int i = instantiatedRenderers.Count - 1; i >= 0; i--)
				{
					instantiatedRenderers[i].SetArmyState(availableIndex < 0 ? 0 : availableCounts[availableIndex], neededCounts[i]);
					availableIndex--;//go left each iteration
				}
			}
		}

		protected override ulong version => supplyAttribute.Version + selectionProvider.OfferVersion;
	}
}
