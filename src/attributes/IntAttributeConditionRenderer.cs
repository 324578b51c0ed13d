/*
 * Matches when a nullable int attribute has a value inside the inclusive range minValue..maxValue.
 * A non-int attribute or a null value returns false.
 */
using Canis.attributes;
using UnityEngine;

namespace iron.attributes
{
	public class IntAttributeConditionRenderer : AttributeConditionRenderer
	{
		[UnityEngine.SerializeField]
		private int minValue;
		[UnityEngine.SerializeField]
		private int maxValue;
		
		protected override bool attributeMatches(ReadOnlyAttribute attribute)
		{
			if (attribute is ReadOnlyAttribute<int?> intAttrib)
			{
				if (intAttrib.Value.HasValue)
				{
					return intAttrib.Value.Value >= minValue && intAttrib.Value.Value <= maxValue;
				}
			}

			return false;
		}
	}
}
