/*
 * Adds a hint to the base card choice: each revealed card's Strength, used as a cost, is compared
 * with the number of children in the local player's "PowerPool". The result sets HintFullCard on
 * the animator with the same index.
 */
using solnerex.core;
using solnerex.core.match.selection;
using iron.match.selection.nodes;
using IronCanis.data.attributes;
using IronCanis.match;
using UnityEngine;

namespace iron.match.selection.dialog
{
	public class ADWDMelisandreChoiceDialog : CardChoiceDialog
	{
		/// <summary>
		/// The parameter hash is computed once and shared by every instance.
		/// </summary>
		static readonly int HintFullCard = Animator.StringToHash("HintFullCard");

		[SerializeField]
		private System.Collections.Generic.List<Animator> cardAnimators;

		protected override void populateDialog(RevealEntityListTargetInformationNode revealEntityListTargetInformationNode)
		{
			base.populateDialog(revealEntityListTargetInformationNode);
			var match = Finder.FindOrThrow<IronBaseMatch>();

			var unholyCount = match.GetLocalPlayerEntityChildCount("PowerPool");

			//Raises cards if we have enough power
			for (int i = 0; i < revealedEntities.Count; i++)
			{
				// A missing Strength counts as 0, so that card is always hinted. cardAnimators
				// needs at least as many entries as revealedEntities.
				var cost = revealedEntities[i].GetAttribute(IronAttributes.Strength).Value ?? 0;
				var hasEnoughUnholy = unholyCount >= cost;

				cardAnimators[i].SetBool(HintFullCard, hasEnoughUnholy);
			}
		}
	}
}
