/*
 * Builds one string from several attributes. Each attribute is localized with its own key, and the
 * results are joined by attributeSeperator. Subclasses decide where the string goes. modelChanged
 * looks up the attributes by key and dirtyUpdate formats them. The summed version makes a change
 * in any one attribute trigger a redraw.
 */
using System;
using System.Text;
using gamelib.ui.attributes;
using UnityEngine;
using solnerex.core.data.composition;
using Canis.attributes;
using Canis.utils.localization;

namespace iron.attributes
{
	public abstract class MultipleAttributeRenderer : VersionedSubscriber<AttributeDataComponent>
	{
		[UnityEngine.SerializeField]
		private string[] locKeys;
		[UnityEngine.SerializeField]
		private string[] pluralLocKeys;
		[UnityEngine.SerializeField, AttributeKey(AttributeKeyAttribute.AttributeValueType.All)]
		private int[] attributeKeys;
		[UnityEngine.SerializeField]
		private string attributeSeperator = ", ";
		[UnityEngine.SerializeField]
		private bool[] hideIfFalse;

		private ReadOnlyAttribute[] attributes;
		
		protected abstract void updateText(string newText);
		
		protected override void modelChanged()
		{
			// Each attribute index needs its own locKey. pluralLocKeys and hideIfFalse may be
			// shorter and are then ignored for the indexes they lack.
			if (locKeys.Length != attributeKeys.Length)
			{
				throw new InvalidOperationException("locKeys.Length must be equal to attributeKeys.Length to determine how to render");
			}

			this.attributes = new ReadOnlyAttribute[attributeKeys.Length];
			for (int i = 0; i < attributeKeys.Length; i++)
			{
				this.attributes[i] = this.model.GetAttribute(attributeKeys[i]);
			}
		}

		protected override void dirtyUpdate()
		{
			var sb = new StringBuilder();
			for (int j = 0; j < this.attributes.Length; j++)
			{
				// Attributes with a null value add neither text nor a separator.
				if (this.attributes[j].Value != null)
				{
					if (sb.Length > 0)
					{
						sb.Append(attributeSeperator);
					}

					var boolAttribute = this.attributes[j] as ReadOnlyAttribute<bool?>;
					var boolVal = boolAttribute != null && boolAttribute.Value == false;
					// An entry is hidden only when hideIfFalse has a true flag at this index and
					// the attribute is a bool whose value is false.
					var shouldHide = j <= hideIfFalse.Length - 1 && hideIfFalse[j] && boolVal;
					
					
					// The plural key is used when the value parses as an integer above 1 and
					// pluralLocKeys has an entry at this index. For example, a value of 3 uses
					// pluralLocKeys[j], while 1 uses locKeys[j].
					if (int.TryParse(this.attributes[j].Value.ToString(), out var result) && result > 1 && pluralLocKeys != null &&
					    j < pluralLocKeys.Length)
					{
						sb.Append(this.attributes[j].Value != null ? (object) L.LT(pluralLocKeys[j], this.attributes[j].Value) : null);
					}
					else
					{
						if (!shouldHide)
						{
							sb.Append(this.attributes[j].Value != null ? (object) L.LT(locKeys[j], this.attributes[j].Value) : null);
						}

					}
				}
			}
			updateText(sb.ToString());
		}

		protected override ulong version
		{
			get
			{
				// This sums every attribute's Version, so an increase in any of them changes the
				// total. It stays 0 before modelChanged runs.
				ulong version = 0;
				if(this.attributes != null) {
					foreach (var attribute in this.attributes)
					{
						version += attribute.Version;
					}
				}

				return version;
			}
		}

	}
}
