/*
 * Shows a player's King's Court star rating as coloured rich-text asterisks, read from the
 * player's court spot and the playmat's per-spot star list.
 */
using TMPro;
using UnityEngine;
using solnerex.core.data.composition;
using solnerex.core.match;
using solnerex.core;
using Canis.attributes;
using System.Collections.Generic;
using IronCanis.data.attributes;
using UnityEngine.UI;
using Canis.utils.ids;

namespace iron.match.renderers.player
{
	public class KingsCourtRenderer : VersionedSubscriber<EntityComponent>
	{
		[SerializeField] TMP_Text starText;
		
		IAttribute<int?> kingsCourtSpot;
		IAttribute<List<int>> kingsCourtStars;
		
		protected override void modelChanged()
		{
			EntityComponent playmat = Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities.Playmat;
			kingsCourtSpot = model.GetAttribute(IronAttributes.KingsCourtSpot);
			kingsCourtStars = playmat.GetAttribute<List<int>>(IronAttributes.KingsCourtData);
		}
		
		protected override void dirtyUpdate()
		{
			if(kingsCourtSpot.Value != null)
			{
				string starString;
				// The spot is clamped into the list, so spot 7 with six entries reads index 5.
				// Values 1 to 3 give that many stars; any other value gives an empty string.
				switch (kingsCourtStars.Value[Mathf.Clamp(kingsCourtSpot.Value.Value, 0, kingsCourtStars.Value.Count - 1)])
				{
				case 3:
					starString = "<color=#ffff00ff>***</color>";
					break;
				case 2:
					starString = "<color=#ffff00ff>**</color>";
					break;
				case 1:
					starString = "<color=#ffff00ff>*</color>";
					break;
				default:
					starString = "";
					break;
				}
				starText.text = starString;
			}
			else
			{
				starText.text = string.Empty;
			}
		}

		/// <summary>
		/// Built from the spot's version only, so a change to the playmat star list alone leaves it
		/// unchanged.
		/// </summary>
		protected override ulong version => kingsCourtSpot.Version;
	}
}
