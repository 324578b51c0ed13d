/*
 * Appends "/max" to rendered text. The max is read from a nullable int attribute on the playmat
 * entity.
 */
using System;
using Canis.attributes;
using solnerex.core;
using solnerex.core.data.composition;
using iron.match;
using IronCanis.attributes;
using IronCanis.data.attributes;
using UnityEngine;

namespace iron.attributes
{
	public class TMPMaxCountModifier : TMPAttributeModifier
	{
		[UnityEngine.SerializeField, AttributeKey(AttributeKeyAttribute.AttributeValueType.All)]
		private int maxCountAttributeKey;
		
		private ReadOnlyAttribute<int?> attr;
		/// <summary>
		/// Subclasses can override this to turn the suffix off.
		/// </summary>
		protected virtual bool evaluate { get; } = true;

		private void OnEnable()
		{
			var playmat = Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities.Playmat;
			// The attribute is looked up again on each enable. If the attribute has a different
			// type, the as cast leaves attr null and no suffix is added.
			this.attr = playmat.GetAttribute(maxCountAttributeKey) as ReadOnlyAttribute<int?>;
		}

		public override string Modify(string text)
		{
			if (evaluate)
			{
				// Only a positive max is appended. For example, text "2" with max 5 becomes "2/5".
				if (attr is { Value: > 0 and var val })
				{
					text += $"/{val}";
				}
			}

			return text;
		}

		/// <summary>
		/// Including attr's version makes the owning renderer redraw when the max changes.
		/// </summary>
		public override ulong Version => base.Version + (attr?.Version ?? 0);
	}
}
