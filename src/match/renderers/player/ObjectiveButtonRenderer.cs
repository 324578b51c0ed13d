/*
 * Makes a button interactable according to the player's ObjectivesButtonActive attribute.
 */
using UnityEngine;
using solnerex.core.match;
using Canis.attributes;
using IronCanis.data.attributes;
using UnityEngine.UI;
using Canis.utils.ids;

namespace iron.match.renderers.player
{
	public class ObjectiveButtonRenderer : VersionedSubscriber<EntityComponent>
	{
		[SerializeField] Selectable selectable;

		IAttribute<bool?> objectiveButtonActiveAttr;

		protected override void modelChanged()
		{
			base.modelChanged();
			objectiveButtonActiveAttr = model?.GetAttribute(IronAttributes.ObjectivesButtonActive);
		}

		protected override void dirtyUpdate()
		{
			if (objectiveButtonActiveAttr != null)
			{
				// A null attribute value means interactable. With no model the attribute is null,
				// so nothing changes and version stays 0.
				selectable.interactable = objectiveButtonActiveAttr.Value ?? true;
			}
		}

		protected override ulong version => objectiveButtonActiveAttr?.Version ?? 0;
	}
}
