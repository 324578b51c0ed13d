/*
 * Extends the assign-orders dialog. On clearing, it also destroys every child of tokenGrid and
 * empties instantiatedEntities, so the next opening builds its tokens fresh.
 */
using Canis.utils.ids;
using Canis.components;
using Canis.extensions;
using Canis.utils.assets;
using IronCanis.data.attributes;
using iron.match.components;
using iron.match.renderers;
using iron.match.renderers.ui;

using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace iron.match.selection.dialog
{
	public class VassalAssignOrdersDialog : AssignOrdersDialog
	{
		protected override void clearState()
		{
			base.clearState();
			GameObjectUtil.DestroyAllChildren(tokenGrid);
			instantiatedEntities.Clear();
		}
	}
}
