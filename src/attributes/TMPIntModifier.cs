/*
 * Adds changeValue to integer text, so "3" with changeValue 1 becomes "4". Text that is not an
 * integer is returned unchanged.
 */
using Canis.attributes;
using solnerex.core;
using solnerex.core.data.composition;
using iron.match;
using UnityEngine;

namespace iron.attributes
{
	public class TMPIntModifier : TMPAttributeModifier
	{
		[UnityEngine.SerializeField]
		private int changeValue;
		public override string Modify(string text)
		{
			if (int.TryParse(text, out var val))
			{
				val += changeValue;
				return val.ToString();
			}

			return text;
		}
	}
}
