/*
 * Matches when a nullable int attribute has a value within minValue..maxValue, inclusive, and
 * raises OnSatisfied for every match.
 */
using Canis.attributes;
using gamelib.ui.attributes;
using UnityEngine.Events;

namespace iron.attributes
{
	public class IntAttributeConditionEvents : AttributeConditionRenderer
	{
		[UnityEngine.SerializeField]
		private int minValue;
		[UnityEngine.SerializeField]
		private int maxValue;
		[UnityEngine.SerializeField]
		private UnityEngine.Events.UnityEvent OnSatisfied;
		
		
		protected override bool attributeMatches(ReadOnlyAttribute attribute)
		{
			bool result = false;
			if (attribute is ReadOnlyAttribute<int?> intAttrib)
			{
				if (intAttrib.Value.HasValue)
				{
					// With min 2 and max 4, the values 2, 3 and 4 match. A non-int attribute or a
					// null value never matches.
					result = intAttrib.Value.Value >= minValue && intAttrib.Value.Value <= maxValue;
				}
			}

			// The event fires on every matching evaluation, not only when the result changes from
			// false to true.
			if (result)
			{
				OnSatisfied.Invoke();
			}
			return result;
		}
	}
}
