/*
 * A slider dialog for choosing an integer during combat, with the two combatants' names and scores
 * shown from the playmat's CombatInfo attribute. populateDialog fills the labels and sets the
 * slider to the node's MinAmount..MaxAmount range. Event_SubmitStrength sends the rounded slider
 * value back to the node. Both methods act only when selectionNode is an IntChoiceRequiredNode.
 */
using solnerex.core;
using solnerex.core.match.selection;
using iron.match.selection.nodes;
using IronCanis.match;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace iron.match.selection.dialog
{
	public class ADWDAeronDamphairDialog : SlideOutSelectionDialog
	{
		[SerializeField]
		private TMP_Text attackerName;

		[SerializeField]
		private TMP_Text attackerStrength;

		[SerializeField]
		private TMP_Text defenderName;

		[SerializeField]
		private TMP_Text defenderStrength;

		[SerializeField]
		private Slider strengthSlider;
		
		/// <summary>
		/// Mathf.RoundToInt returns the even integer on an exact half, so a slider value of 2.5
		/// submits 2.
		/// </summary>
		public void Event_SubmitStrength()
		{
			if (selectionNode is IntChoiceRequiredNode intChoiceRequiredNode)
			{
				intChoiceRequiredNode.Select(Mathf.RoundToInt(strengthSlider.value));

				// Select always records the value, but the root advances only once the node
				// reports MayAdvance. Otherwise the flow stays on this choice.
				if (intChoiceRequiredNode.MayAdvance)
				{
					intChoiceRequiredNode.Root.Advance();
				}
			}
		}

		protected override void populateDialog()
		{
			if (selectionNode is IntChoiceRequiredNode intChoiceRequiredNode)
			{
				var match = Finder.FindOrThrow<IronBaseMatch>().Match;
				var combatInfo = match.Playmat.GetAttribute(IronCanis.data.attributes.IronAttributes.CombatInfo).Value;

				var attacker = match.GetPlayerEntity(combatInfo.Attacker);
				var defender = match.GetPlayerEntity(combatInfo.Defender);

				attackerStrength.text = combatInfo.AttackerScore(match).ToString();
				defenderStrength.text = combatInfo.DefenderScore(match).ToString();

				attackerName.text = (string)attacker.GetAttribute(Canis.attributes.TCAttributes.Name).Value;
				defenderName.text = (string)defender.GetAttribute(Canis.attributes.TCAttributes.Name).Value;
				
				// The range is set before the value so that Unity's slider clamps the starting
				// value within the node's bounds. It then starts at the minimum.
				strengthSlider.minValue = intChoiceRequiredNode.MinAmount;
				strengthSlider.maxValue = intChoiceRequiredNode.MaxAmount;

				strengthSlider.value = intChoiceRequiredNode.MinAmount;
			}
		}
	}
}
