/*
 * On each dirty update, reads the controlling house of the model's area and invokes OnValueChanged
 * when it differs from the cached house.
 */
using IronCanis.data;
using iron.util;

using UnityEngine.Events;

using solnerex.core.match;

namespace gamelib.match.renderers.area
{
	public class AreaHouseControlChangedEvents : VersionedSubscriber<EntityComponent>
	{
		public UnityEvent OnValueChanged;
		/// <summary>
		/// Starts at default(FamilyHouses), so the first update fires only when the controlling
		/// house differs from that default.
		/// </summary>
		private FamilyHouses cachedHouse;

		protected override void dirtyUpdate()
		{
			FamilyHouses newValue = model.GetControllingHouseForArea();
			
			if (newValue != cachedHouse)
			{
				OnValueChanged.Invoke();
				cachedHouse = newValue;
			}
		}
	}
}
