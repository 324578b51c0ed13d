/*
 * Shows one child prefab under this object while the area has a child of any configured type, and
 * binds that prefab to the matching child entity. modelChanged caches the model's AreaData, which
 * dirtyUpdate then reads, so the model must be set before an update runs. The prefab is created on
 * the first match, reused while matches continue and destroyed through destroyInstantiatedPrefab
 * once none match. As a victory renderer, Play runs a "Victory" flavored effect on the prefab, but
 * only when a prefab exists and every configured type is Troop or Fortification.
 */
using System.Collections;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.match;
using solnerex.core.prefabs.implementations.byflavor;
using iron.attributes;
using iron.match.commands;
using iron.match.components;
using iron.match.renderers.endgame;
using iron.match.util;
using iron.util;
using IronCanis.data;
using UnityEngine;
using static Utils.StringUtil;

namespace iron.match.renderers.area
{
	public class AreaChildTypeRenderer : VersionedSubscriber<EntityComponent>, IVictoryRenderer
	{
		[SerializeField] private GameObject childRenderer;
		/// <summary>
		/// Order matters: the first listed type present in the area wins, and only a miss on the
		/// last element can trigger removal.
		/// </summary>
		[SerializeField] private IronTypes[] ironTypes;

		private AreaData areaData;

		protected GameObject instantiatedPrefab;

		public IronTypes[] Types => ironTypes;
		public GameObject InstantiatedPrefab => instantiatedPrefab;
		
		protected sealed override void modelChanged()
		{
			base.modelChanged();
			areaData = this.model.GetOne<AreaData>();
		}

		protected override void dirtyUpdate()
		{
			int hitCount = 0;
			foreach (var ironType in ironTypes)
			{
				if (areaData.HasChildOfType(ironType))
				{
					hitCount += 1;
					// Only the subscription data is re-pointed on later hits. Example: types
					// [Troop, Ship] with only a ship in the area: Troop misses without removal
					// because it is not last, then Ship hits and the prefab is bound to the ship
					// entity.
					if (instantiatedPrefab == null)
					{
						instantiatedPrefab = Instantiate(childRenderer, transform, false);
					}

					var subscriptionProvider = instantiatedPrefab.GetComponent<SubscriptionProvider>();
					if (subscriptionProvider != null)
					{
						subscriptionProvider.Data = areaData.GetEntityFromChildType(ironType);
					}
					break;
				}
				else if (instantiatedPrefab != null && ironType == ironTypes[ironTypes.Length - 1])
				{
					// Only a miss on the last listed type means no listed type matched, so only
					// then is the prefab destroyed.
					destroyInstantiatedPrefab();
				}	
			}

			if (hitCount > 1)
			{
				Debug.LogWarning($"AreaChildTypeRenderer, matched multiple of {ironTypes.JoinString(", ")}", this);
			}
		}
		
		/// <summary>
		/// Subclasses may override this, but must reach doDestroy to null the field so that the
		/// next hit instantiates a fresh prefab.
		/// </summary>
		protected virtual void destroyInstantiatedPrefab()
		{
			doDestroy();
		}
		
		protected void doDestroy()
		{
			Destroy(instantiatedPrefab);
			instantiatedPrefab = null;
		}

		private bool shouldPlayVictoryAnimation()
		{
			// With no prefab there is nothing to attach the effect to, so Play yields nothing.
			if (instantiatedPrefab == null)
			{
				return false;
			}

			for (int i = 0; i < ironTypes.Length; i++)
			{
				var type = ironTypes[i];
				if (type != IronTypes.Troop && type != IronTypes.Fortification)
				{
					return false;
				}
			}

			return true;
		}

		public IEnumerator Play()
		{
			if (!shouldPlayVictoryAnimation())
			{
				yield break;
			}
			var effectLookup = Finder.FindOrThrow<EffectLookup>();
			var context = new PrefabFlavorContext().WithFlavors("Victory");
			// The effect is parented under the child prefab's transform.
			var victoryRenderer = effectLookup.GetAndInstantiateEffectWithComponent<VictoryVFXRenderer>(context, instantiatedPrefab.transform);

			var vfxPlay = victoryRenderer.Play();
			// Forwards each value the effect's own Play coroutine yields, so a caller waiting on
			// this coroutine also waits for the effect to finish.
			while (vfxPlay.MoveNext())
			{
				yield return vfxPlay.Current;
			}
		}
	}
}
