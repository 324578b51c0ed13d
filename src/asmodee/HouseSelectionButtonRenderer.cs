/*
 * Shows or hides every house-selection button together, following the model's
 * IsHouseSelectionEnabled on each dirty update.
 */
using solnerex.core.data.composition;
using iron.match.components;

namespace iron.asmodee
{
	public class HouseSelectionButtonRenderer : VersionedSubscriber<CreateMatchDataComponent>
	{
		[UnityEngine.SerializeField]
		private UnityEngine.GameObject[] houseButtons;

		protected override void dirtyUpdate()
		{
			foreach (UnityEngine.GameObject g in this.houseButtons)
			{
				g.SetActive(model.IsHouseSelectionEnabled);
			}
		}
	}
}
