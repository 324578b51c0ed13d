/*
 * Drives the order token animator for one area. dirtyUpdate looks for an OrderToken child, feeds
 * it to the token's subscription provider, moves the token to the first unit anchor and sets the
 * IsChosen, IsPlaced and IsShown flags. With no token, if the current selection's parent choice
 * has this area selected, it shows a placeholder bound to the local player, or to the owner's
 * player entity when the area's units belong to a vassal the local player commands. The version
 * override adds the token's visibility attribute version and the selection provider's choice and
 * offer versions, so a change in any of them changes the reported version. start must run first,
 * because it caches the match, local player, animator and starting position.
 */
using Canis.utils.ids;
using System.Collections.Generic;
using solnerex.core;
using solnerex.core.data.composition;
using solnerex.core.match;
using solnerex.core.match.selection;
using iron.match.renderers.area.data;
using iron.match.selection;
using iron.match.util;
using iron.util;
using Canis.attributes;
using IronCanis.data;
using IronCanis.data.attributes;
using UnityEngine;
using IronCanis.data.iron;
using IronCanis.directive;
using solnerex.core.data;

namespace iron.match.renderers.area
{
	public class AreaOrderTokenRenderer : VersionedSubscriber<EntityComponent>
	{
		[SerializeField] SubscriptionProvider orderTokenProvider;
		[SerializeField] AreaUnitRenderer areaUnitRenderer;
		[SerializeField] PlayEffectOnCameraPosition cameraPositionEffect;
		
		SelectionProvider selectionProvider ;
		Animator orderTokenAnimator;
		EntityComponent localPlayerEntity;
		IAttribute<List<AccountID>> visibleAccounts;
		/// <summary>
		/// Bumped once each time the watched attribute's version is seen to change. It starts at 1,
		/// while orderVisibleVersion records the last attribute version seen.
		/// </summary>
		ulong visibleVersion;
		ulong orderVisibleVersion;
		Vector3 startingPosition;
		IronBaseMatch ironMatch;

		/// <summary>
		/// One shared empty composition that is assigned to unbind the token provider.
		/// </summary>
		private static readonly DataComposition Empty = new DataComposition();
		private static readonly int IsChosenHash = Animator.StringToHash("IsChosen");
		private static readonly int IsPlacedHash = Animator.StringToHash("IsPlaced");
		private static readonly int IsShownHash = Animator.StringToHash("IsShown");
		private static readonly int DestroyedEnemyTarget = Animator.StringToHash("DestroyedEnemyTarget");
		private static readonly int OrderWaived = Animator.StringToHash("CancelOrder");
		private readonly int HIGHLIGHT_HASH = Animator.StringToHash("CTA");

		/// <summary>
		/// True while any layer's current state has normalizedTime below 1, meaning its first cycle
		/// is not finished.
		/// </summary>
		public bool Animating
		{
			get
			{
				for (var i = 0; i < orderTokenAnimator.layerCount; i++)
				{
					if (orderTokenAnimator.GetCurrentAnimatorStateInfo(i).normalizedTime < 1)
					{
						return true;
					}
				}
				return false;
			}
		}

		protected override void start()
		{
			Finder.TryFind(out selectionProvider);
			ironMatch = Finder.FindOrThrow<IronBaseMatch>();
			localPlayerEntity = ironMatch.GetLocalPlayerEntity();
			orderTokenAnimator = GetComponent<Animator>();
			visibleVersion = 1;
			orderVisibleVersion = 0;
			// Captured once. Its y is kept when the token moves to a unit anchor, and it is the
			// fallback position when there is no anchor.
			startingPosition = transform.position;
			cameraPositionEffect.UnloadTrigger();
		}

		protected override void dirtyUpdate()
		{
			EntityComponent orderTokenEntity = null;
		
			// Only the first OrderToken child is used; children without a type are skipped.
			foreach (var entity in this.model.Children)
			{
				var type = entity.GetAttribute(IronAttributes.IronType);
				if (type.Value != null)
				{
					if (type.Value.Value ==  IronTypes.OrderToken)
					{
						orderTokenEntity = entity;
						break;
					}
				}
			}
			if (orderTokenEntity != null)
			{
				orderTokenProvider.Data = orderTokenEntity;
				// Reassigned on every update so that the version getter watches the current
				// token's attribute.
				visibleAccounts = orderTokenEntity.GetAttribute(IronAttributes.VisibleToAccounts);
				var currentPhase = ironMatch.MatchData.AnimationEntities.Playmat.GetAttribute(IronAttributes.Phase).Value;
				bool visible = isVisibleToLocalPlayer();

				orderTokenAnimator.SetBool(IsChosenHash, true);

				// With no unit in the region, IsPlaced goes false and the token keeps its last
				// position.
				if (!hasAnyUnitsInRegion(orderTokenEntity))
				{
					orderTokenAnimator.SetBool(IsPlacedHash, false);
				}
				else
				{
					trySetOrderTokenPosition();
					orderTokenAnimator.SetBool(IsPlacedHash, true);
				}

				// Start may have found no SelectionProvider; then there is no node kind.
				var selectedNodeKind = (selectionProvider?.CurrentOffer as ISelectionNode)?.Kind;
				// The test below leaves IsShown unchanged only when all of these hold: not a
				// tutorial, visible, the local player is not in a null or non-empty visible list,
				// the list is not empty during phase 2, and no raven choice is offered. Example:
				// an empty list in phase 3 with no raven choice leaves IsShown as it was; the same
				// in phase 2 sets it true.
				var isTutorial = ironMatch.Match.IsTutorial;
				
				//Don't render tokens currently in resolution for the opponent
				if (!(!isTutorial && visible && 
				    (visibleAccounts.Value == null || !visibleAccounts.Value.Contains(localPlayerEntity.OwningPlayerID)) &&
				    (!(visibleAccounts.Value != null && CollectionUtil.IsEmpty(visibleAccounts.Value) &&
				       currentPhase == 2) && selectedNodeKind != "RavenChoice" && selectedNodeKind != "RavenChoiceTopBottom")))
				{
					orderTokenAnimator.SetBool(IsShownHash, visible);
				}
			}
			else
			{
				// Any null along the chain, or a parent that is not ISelectEntities, counts as not
				// selected.
				if ((selectionProvider?.CurrentChoice?.Parent as ISelectEntities)?.IsSelected(this.model.EntityID) ?? false)
				{
					var ironMatch = Finder.FindOrThrow<IronBaseMatch>();
					var vassalEntity = ironMatch.GetLocalPlayerEntity();
					// The owner of the first unit child, or AccountID.Empty when the area has
					// none.
					var owner = getChildUnitOwner();
					var vassals = vassalEntity.GetAttribute(IronAttributes.CommandsVassals).Value;
					if (vassals != null && vassals.Contains(owner))
					{
						orderTokenProvider.Data = ironMatch.MatchData.AnimationEntities.GetPlayerByAccount(owner);
					}
					else
					{
						orderTokenProvider.Data = vassalEntity;
					}

					trySetOrderTokenPosition();
					
					// The placeholder is placed but not shown.
					orderTokenAnimator.SetBool(IsChosenHash, false);
					orderTokenAnimator.SetBool(IsPlacedHash, true);
					orderTokenAnimator.SetBool(IsShownHash, false);
				}
				else
				{
					// Dropping the attribute stops the version getter from reacting to the old
					// token's visibility.
					visibleAccounts = null;

					orderTokenProvider.Data = Empty;
				
					orderTokenAnimator.SetBool(IsChosenHash, false);
					orderTokenAnimator.SetBool(IsPlacedHash, false);
					orderTokenAnimator.SetBool(IsShownHash, false);
				}
			}
		}

		private void trySetOrderTokenPosition()
		{
			// A nullable anchor; when there is none, the token returns to where it started.
			var firstUnitAnchor = areaUnitRenderer.GetFirstUnitAnchor();
			if (firstUnitAnchor == null)
			{
				transform.position = startingPosition;
				return;
			}

			var position = firstUnitAnchor.Value;
			position.y = startingPosition.y;
			transform.position = position;
		}

		private bool isPlacedForLocalPlayer()
		{
			bool placedForLocalPlayer = true; //if there is no selection node, return true

			if (selectionProvider?.CurrentOffer != null)
			{
				placedForLocalPlayer = selectionProvider.CurrentOffer.Kind != "AssignOrders";
			}

			return placedForLocalPlayer;
		}

		public void OrderRemovedViaRaid()
		{
			orderTokenAnimator.SetTrigger(DestroyedEnemyTarget);
		}

		public void WaiveOrder()
		{
			orderTokenAnimator.SetTrigger(OrderWaived);
		}
		
		private AccountID getChildUnitOwner()
		{
			foreach (var entity in this.model.Children)
			{
				var type = entity.GetAttribute(IronAttributes.IronType);
				if (type.Value != null)
				{
					if (type.Value.Value.IsUnitType())
					{
						return entity.OwningPlayerID;
					}
				}
			}

			return AccountID.Empty;
		}

		private bool isVisibleToLocalPlayer()
		{
			// Visible when the list is null or empty; otherwise only when a listed account is the
			// local player.
			bool visible = visibleAccounts.Value == null || visibleAccounts.Value.Count == 0;
			if (!visible)
			{
				var matchData = Finder.FindOrThrow<IronBaseMatch>();
				foreach (var visibleAccountID in visibleAccounts.Value)
				{
					if (matchData.IsLocalPlayer(visibleAccountID))
					{
						visible = true;
						break;
					}
				}
			}
			return visible;
		}

		public void Highlight()
		{
			orderTokenAnimator.SetBool(HIGHLIGHT_HASH, true);
		}

		private bool hasAnyUnitsInRegion(EntityComponent orderEntity)
		{
			// Looks at the token's siblings, meaning the other children of the token's parent.
			foreach (var child in orderEntity.Parent.Children)
			{
				var type = child.GetAttribute(IronAttributes.IronType); 
				if (type.Value.HasValue && type.Value.Value.IsUnitType())
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Reading this has a side effect: a changed attribute version is recorded and bumps
		/// visibleVersion. Example: base 10, attribute version going from 3 to 4, and no selection
		/// provider turns visibleVersion 1 into 2, so the result goes from 11 to 12.
		/// </summary>
		protected override ulong version
		{
			get
			{
				if (visibleAccounts != null && visibleAccounts.Version != orderVisibleVersion)
				{
					orderVisibleVersion = visibleAccounts.Version;
					visibleVersion++;
				}
				
				return base.version + visibleVersion + (selectionProvider?.ChoiceVersion ?? 0) + (selectionProvider?.OfferVersion ?? 0);
			}
		}
	}
}
