/*
 * Shows the current wildling strength as text and drives an animator parameter with it. Start is a
 * coroutine that waits each frame until the match data is initialized, and only then fetches the
 * wildling track list and the current index from the playmat. Update polls the index attribute's
 * version and redraws only when it changes. If no IronBaseMatch is found, the attributes stay null
 * and Update does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using Canis.attributes;
using solnerex.core;
using solnerex.core.data.composition;
using solnerex.core.match;
using gamelib.ui.attributes;
using iron.match;
using IronCanis.attributes;
using IronCanis.data;
using IronCanis.data.attributes;
using UnityEngine;

namespace iron.attributes
{
	public class WildlingStrengthRenderer : MonoBehaviour
	{
		[UnityEngine.SerializeField]
		private Animator anim;
		[UnityEngine.SerializeField]
		private TMPro.TMP_Text tmpText;
		[UnityEngine.SerializeField]
		private bool showMax;

		private readonly int WILDLING_HEAT_HASH = Animator.StringToHash("WildlingHeat");
		private const int MaxStrength = 12;
		private ReadOnlyAttribute<List<int>> wildingData;
		private ReadOnlyAttribute<int?> wildingIndexAttribute;
		private ulong cachedVersion = 0;
		
		private IEnumerator Start()
		{
			if (Finder.TryFind(out IronBaseMatch ironMatch))
			{
				while (ironMatch.MatchData.Initialized == false)
				{
					yield return null;
				}

				this.wildingData = ironMatch.MatchData.AnimationEntities.Playmat.GetAttribute(IronAttributes.WildlingData);
				this.wildingIndexAttribute = ironMatch.MatchData.AnimationEntities.Playmat.GetAttribute(IronAttributes.WildlingIndex);
			}
		}

		private void Update()
		{
			if (this.wildingIndexAttribute != null && this.cachedVersion != this.wildingIndexAttribute.Version)
			{
				this.cachedVersion = this.wildingIndexAttribute.Version;

				// The index is clamped into the list's bounds. For example, index 15 on a 10-entry
				// track reads entry 9, and a negative index reads entry 0.
				var clampedIndex = Mathf.Clamp(this.wildingIndexAttribute.Value ?? 0, 0, this.wildingData.Value.Count - 1);
				
				// A null index shows strength 0 instead of reading the first entry.
				var value = this.wildingIndexAttribute.Value != null ? this.wildingData.Value[clampedIndex] : 0;

				string description = value.ToString();
				if (showMax)
				{
					// For example, strength 6 is shown as "6/12".
					description += $"/{MaxStrength}";
				}
				
				tmpText.text = description;
			
				// The animator receives the raw strength, not the clamped index.
				anim.SetInteger(WILDLING_HEAT_HASH, value);
			}
		}
	}
}
