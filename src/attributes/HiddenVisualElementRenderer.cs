/*
 * Shows visibilityObject unless the local player's hidden-elements attribute lists elementName.
 * start finds the player entity, modelChanged then fetches the attribute from it, and dirtyUpdate
 * applies visibility, so the order of these calls matters.
 */
using System.Collections.Generic;
using Canis.attributes;
using IronCanis.attributes;
using IronCanis.data;
using IronCanis.data.attributes;
using solnerex.core;
using gamelib.ui.attributes;
using iron.match;
using solnerex.core.data.composition;

namespace iron.attributes
{
	public class HiddenVisualElementRenderer : VersionedSubscriber<AttributeDataComponent>
	{
		[UnityEngine.SerializeField]
		private VisualElements elementName;
		[UnityEngine.SerializeField]
		private UnityEngine.GameObject visibilityObject;

		private int attributeKey = IronAttributes.HiddenElements.Key;
		private solnerex.core.match.EntityComponent player;
		private ReadOnlyAttribute<List<VisualElements>> attribute;
		
		protected override void start()
		{
			player = Finder.FindOrThrow<IronBaseMatch>().GetLocalPlayerEntity();
		}

		protected override void modelChanged()
		{
			attribute = (ReadOnlyAttribute<List<VisualElements>>) player.GetAttribute(this.attributeKey);
		}

		protected override void dirtyUpdate()
		{
			// A null list means nothing is hidden, so the object stays visible.
			var value = attribute.Value == null || !attribute.Value.Contains(elementName);
			// SetActive is called only when the state actually changes.
			if (visibilityObject.gameObject.activeSelf != value)
			{
				visibilityObject.gameObject.SetActive(value);
			}
		}
		
		/// <summary>
		/// Reports 0 until modelChanged has fetched the attribute.
		/// </summary>
		protected override ulong version => attribute?.Version ?? 0;
	}
}
